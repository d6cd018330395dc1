// Stand-in for the central SIC web service (SICService.svc), which is not part of this project.
// It answers the 17 POST endpoints that syncSIC.ejecutaProcesoSync calls and a GET on any other
// path for the connectivity checks, on 127.0.0.1 only:
//     dotnet run --project stubs/SICService -- <port>
// Requests are decoded and replies encoded with the program's own Comunication.cs and Crypto.cs
// (linked, not copied), and the payloads are the program's EntidadesSync classes. Storage is in
// memory: devices and their units (CLUES), patients with history and baselines, consultations with
// their drugs, non-drug treatments and complications, and home visits, each with the device it came
// from and the devices that confirmed it. The unit catalogue is loaded at start from
// unidadesMedicas.json (fictitious units; "fecha" is the AAAAMMDD date each row last changed).
// The keys are a DEVELOPMENT pair made with openssl for this stand-in, not production keys:
// servidor.p12 (the service's key, password "sicdev") and cliente.cer (the client's certificate)
// are used here; the client uses servidor.cer and cliente.p12 (password "sicdev"), as in App.config.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.EntidadesSync;

namespace SICService
{
    public static class Servicio
    {
        class Dispositivo { public HashSet<string> clues = new HashSet<string>(); public HashSet<string> cluesDescarga = new HashSet<string>(); }
        class Registro<T> { public T dato; public string origen; public int version; public Dictionary<string, int> entregado = new Dictionary<string, int>(); }

        static readonly object candado = new object();
        static List<entUnidadMedicaReq> catalogo;
        static Dictionary<string, Dispositivo> dispositivos;
        static Dictionary<string, Registro<PacienteSync>> pacientes;
        static Dictionary<string, AntecedentesSync> antecedentes;
        static Dictionary<string, Registro<ConsultasSync>> consultas;
        static Dictionary<string, InfComplemCita> detalles;
        static Dictionary<string, Registro<syncVisitaDomiciliaria>> visitas;

        /// <summary>Starts listening on 127.0.0.1:puerto with empty storage; Stop() the result to end.</summary>
        public static HttpListener Iniciar(int puerto)
        {
            string dir = AppContext.BaseDirectory;
            VariablesGlobales.certificadoCliente = Path.Combine(dir, "cliente.cer");
            VariablesGlobales.llavePrivada = Path.Combine(dir, "servidor.p12");
            VariablesGlobales.passwordLlavePrivada = "sicdev";
            VariablesGlobales.direccionLog = dir;
            catalogo = JsonConvert.DeserializeObject<List<entUnidadMedicaReq>>(File.ReadAllText(Path.Combine(dir, "unidadesMedicas.json")));
            catalogo.ForEach(u => u.accion = 1);
            dispositivos = new Dictionary<string, Dispositivo>();
            pacientes = new Dictionary<string, Registro<PacienteSync>>();
            antecedentes = new Dictionary<string, AntecedentesSync>();
            consultas = new Dictionary<string, Registro<ConsultasSync>>();
            detalles = new Dictionary<string, InfComplemCita>();
            visitas = new Dictionary<string, Registro<syncVisitaDomiciliaria>>();

            HttpListener escucha = new HttpListener();
            escucha.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
            escucha.Start();
            new Thread(() =>
            {
                while (escucha.IsListening)
                {
                    // Throws once the listener is stopped, or when a client leaves mid-reply.
                    try { Atiende(escucha.GetContext()); } catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            return escucha;
        }

        static void Atiende(HttpListenerContext ctx)
        {
            string respuesta = "SICService";
            try
            {
                if (ctx.Request.HttpMethod == "POST")
                {
                    string metodo = ctx.Request.Url.Segments.Last();
                    Request req = JsonConvert.DeserializeObject<Request>(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                    Response res = new Response();
                    ErrorCode error = req.ValidacionesRequest();
                    if (error != null)
                    {
                        res.header.agregaError(error);
                    }
                    else
                    {
                        string dispositivo = req.descifraAES(req.header.cveDispositivo);
                        string datos = req.descifraAES(req.body.datos);
                        lock (candado)
                        {
                            res.body.datos = JsonConvert.SerializeObject(Procesa(metodo, dispositivo, datos));
                        }
                        res.cifraResponse();
                    }
                    respuesta = JsonConvert.SerializeObject(res);
                }
            }
            catch (KeyNotFoundException) { ctx.Response.StatusCode = 404; respuesta = "Método desconocido"; }
            catch (Exception ex) { ctx.Response.StatusCode = 500; respuesta = ex.Message; }
            byte[] salida = Encoding.UTF8.GetBytes(respuesta);
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(salida, 0, salida.Length);
            ctx.Response.Close();
        }

        static T Lee<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }

        /// <summary>Copies a DTO into its download twin through the same JSON and date converters.</summary>
        static T Convierte<T>(object o) { return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(o)); }

        static Dispositivo ObtenDispositivo(string cve)
        {
            Dispositivo d;
            if (!dispositivos.TryGetValue(cve, out d))
                dispositivos[cve] = d = new Dispositivo();
            return d;
        }

        static Registro<T> Guarda<T>(Dictionary<string, Registro<T>> tabla, string llave, T dato, string dispositivo)
        {
            Registro<T> r;
            if (!tabla.TryGetValue(llave, out r))
                tabla[llave] = r = new Registro<T>();
            if (dato != null)
                r.dato = dato;
            r.origen = dispositivo;
            r.version++;
            r.entregado[dispositivo] = r.version;
            return r;
        }

        static void Confirma<T>(Dictionary<string, Registro<T>> tabla, string llave, string dispositivo, Action confirmado)
        {
            Registro<T> r;
            if (tabla.TryGetValue(llave, out r) && r.dato != null)
            {
                r.entregado[dispositivo] = r.version;
                confirmado();
            }
        }

        static string CluesDe(string cvePaciente)
        {
            Registro<PacienteSync> p;
            return pacientes.TryGetValue(cvePaciente, out p) && p.dato != null ? p.dato.clues : null;
        }

        // A patient is missing on a device of its units until the device confirms its latest version;
        // consultations and visits until the device confirms them once (the client only inserts those).
        static List<Registro<PacienteSync>> PacientesFaltantes(string disp)
        {
            HashSet<string> clues = ObtenDispositivo(disp).cluesDescarga;
            return pacientes.Values.Where(r => r.dato != null && clues.Contains(r.dato.clues)
                && (!r.entregado.ContainsKey(disp) || r.entregado[disp] < r.version)).ToList();
        }

        static List<Registro<T>> Faltantes<T>(Dictionary<string, Registro<T>> tabla, string disp, Func<T, string> paciente)
        {
            HashSet<string> clues = ObtenDispositivo(disp).cluesDescarga;
            return tabla.Values.Where(r => r.dato != null && !r.entregado.ContainsKey(disp)
                && clues.Contains(CluesDe(paciente(r.dato)) ?? "")).ToList();
        }

        /// <summary>Units to search for a device: the ones the client names, else those it registered.</summary>
        static DescargaDatos Verifica(string disp, string datos, Func<int> cuenta)
        {
            DescargaDatos req = Lee<DescargaDatos>(datos);
            Dispositivo d = ObtenDispositivo(disp);
            d.cluesDescarga = string.IsNullOrEmpty(req.clues) ? new HashSet<string>(d.clues) : new HashSet<string> { req.clues };
            return new DescargaDatos { totalDescarga = cuenta() };
        }

        static object Procesa(string metodo, string disp, string datos)
        {
            switch (metodo)
            {
                case "registraDisposInst":
                    {
                        syncDispositivo d = Lee<syncDispositivo>(datos);
                        if (d == null)
                            return null;
                        ObtenDispositivo(d.cveDispositivo).clues.Add(d.clues);
                        d.accion = 10;
                        return d;
                    }
                case "obtenerUM":
                    {
                        string fecha = Lee<ReqUnidadesMedicas>(datos).fecha;
                        return new ResunidadesMedicas
                        {
                            fecha = DateTime.Today.ToString("yyyyMMdd"),
                            AUnidadesMedicas = catalogo.Where(u => string.IsNullOrEmpty(fecha) || string.CompareOrdinal(u.fecha, fecha) >= 0).ToList()
                        };
                    }
                case "registraUM":
                    {
                        ReqUM req = Lee<ReqUM>(datos);
                        foreach (syncUM um in req.AUnidadMed)
                        {
                            ObtenDispositivo(disp).clues.Add(um.clues);
                            um.accion = 10;
                        }
                        return req;
                    }
                case "enviarPaciente":
                    {
                        List<PacienteSync> resp = new List<PacienteSync>();
                        foreach (PacienteSync p in Lee<ReqPaciente>(datos).APaciente)
                        {
                            Guarda(pacientes, p.cvePaciente, p, disp);
                            resp.Add(new PacienteSync { cvePaciente = p.cvePaciente, accion = 10 });
                        }
                        return new ReqPaciente { APaciente = resp };
                    }
                case "enviarAntecedentes":
                    {
                        List<AntecedentesSync> resp = new List<AntecedentesSync>();
                        foreach (AntecedentesSync a in Lee<ReqAntecedente>(datos).AAntecedentes)
                        {
                            AntecedentesSync guardado;
                            if (!antecedentes.TryGetValue(a.cvePaciente, out guardado))
                                antecedentes[a.cvePaciente] = guardado = new AntecedentesSync { cvePaciente = a.cvePaciente };
                            // The client sends a whole list again whenever it changed.
                            if (a.AFam?.Count > 0) guardado.AFam = a.AFam;
                            if (a.APers?.Count > 0) guardado.APers = a.APers;
                            Guarda(pacientes, a.cvePaciente, null, disp);
                            resp.Add(new AntecedentesSync { cvePaciente = a.cvePaciente, accion = 10 });
                        }
                        return new ReqAntecedente { AAntecedentes = resp };
                    }
                case "verificarPacFaltantes":
                    return Verifica(disp, datos, () => PacientesFaltantes(disp).Count);
                case "obtenerPacFaltantes":
                    return new entPacienteReqListaDescarga
                    {
                        APaciente = PacientesFaltantes(disp).Select(r =>
                        {
                            entPacienteDescarga p = Convierte<entPacienteDescarga>(r.dato);
                            AntecedentesSync a;
                            if (antecedentes.TryGetValue(p.cvePaciente, out a))
                            {
                                p.AFam = Convierte<List<entFamSyncDescarga>>(a.AFam);
                                p.APers = Convierte<List<entPersSyncDescarga>>(a.APers);
                            }
                            p.accion = r.entregado.ContainsKey(disp) ? 3 : 2;
                            return p;
                        }).ToList()
                    };
                case "confirmarPacRecibidos":
                    {
                        reqPacientesConfirmar req = Lee<reqPacientesConfirmar>(datos);
                        foreach (ConfirmarPacientesRecibidos c in req.APacConfirmar)
                            Confirma(pacientes, c.cvePaciente, disp, () => c.accion = 10);
                        return req;
                    }
                case "enviarConsulta":
                    {
                        List<entConsultaResp> resp = new List<entConsultaResp>();
                        foreach (ConsultasSync c in Lee<ReqConsultas>(datos).AConsulta)
                        {
                            Guarda(consultas, c.cvePaciente + "|" + c.cveCita, c, disp);
                            resp.Add(new entConsultaResp { hashConsulta = c.hashConsulta, accion = 10 });
                        }
                        return new RespConsultas { AConsulta = resp };
                    }
                case "enviarinfCompCita":
                    {
                        List<entInfCompCita> resp = new List<entInfCompCita>();
                        foreach (InfComplemCita i in Lee<ReqInfCompCita>(datos).AInfComplCita)
                        {
                            InfComplemCita guardado;
                            if (!detalles.TryGetValue(i.cvePaciente + "|" + i.cveCita, out guardado))
                                detalles[i.cvePaciente + "|" + i.cveCita] = guardado = new InfComplemCita();
                            if (i.ATratFar?.Count > 0) guardado.ATratFar = i.ATratFar;
                            if (i.ATratNoFar?.Count > 0) guardado.ATratNoFar = i.ATratNoFar;
                            if (i.AComplic?.Count > 0) guardado.AComplic = i.AComplic;
                            resp.Add(new entInfCompCita { cvePaciente = i.cvePaciente, cveCita = i.cveCita, accion = 10 });
                        }
                        return new RespInfCompCita { AInfComplCita = resp };
                    }
                case "verificarConsultasFaltantes":
                    return Verifica(disp, datos, () => Faltantes(consultas, disp, c => c.cvePaciente).Count);
                case "obtenerConsultasFaltantes":
                    return new ReqConsultasDescarga
                    {
                        AConsulta = Faltantes(consultas, disp, c => c.cvePaciente).Select(r =>
                        {
                            ConsultasSyncDescarga c = Convierte<ConsultasSyncDescarga>(r.dato);
                            InfComplemCita i;
                            if (detalles.TryGetValue(c.cvePaciente + "|" + c.cveCita, out i))
                            {
                                c.ATratFar = Convierte<List<trataFarmaDescarga>>(i.ATratFar);
                                c.ATratNoFar = Convierte<List<trataNoFarmaDescarga>>(i.ATratNoFar);
                                c.AComplic = Convierte<List<complicacioneSyncDescarga>>(i.AComplic);
                            }
                            c.accion = 2;
                            return c;
                        }).ToList()
                    };
                case "confirmarConsultasRecibidos":
                    {
                        reqConsultasConfirmar req = Lee<reqConsultasConfirmar>(datos);
                        foreach (ConfirmarConsultasRecibidas c in req.AConConfirmar)
                            Confirma(consultas, c.cvePaciente + "|" + c.cveCita, disp, () => c.accion = 10);
                        return req;
                    }
                case "enviarVisitaDomiciliaria":
                    {
                        List<syncVisitaDomiciliaria> resp = new List<syncVisitaDomiciliaria>();
                        foreach (syncVisitaDomiciliaria v in Lee<reqVisitaDomSync>(datos).AVisita)
                        {
                            Guarda(visitas, v.cvePaciente + "|" + v.cveVisDom, v, disp);
                            resp.Add(new syncVisitaDomiciliaria { cvePaciente = v.cvePaciente, cveVisDom = v.cveVisDom, accion = 10 });
                        }
                        return new reqVisitaDomSync { AVisita = resp };
                    }
                case "verificarVisitasFaltantes":
                    return Verifica(disp, datos, () => Faltantes(visitas, disp, v => v.cvePaciente).Count);
                case "obtenerVisitasFaltantes":
                    return new reqVisitaDomSync
                    {
                        AVisita = Faltantes(visitas, disp, v => v.cvePaciente).Select(r =>
                        {
                            syncVisitaDomiciliaria v = Convierte<syncVisitaDomiciliaria>(r.dato);
                            v.accion = 2;
                            return v;
                        }).ToList()
                    };
                case "confirmarVisitasRecibidos":
                    {
                        reqVisitasConfirmar req = Lee<reqVisitasConfirmar>(datos);
                        foreach (ConfirmarVisitasRecibidas c in req.AVisConfirmar)
                            Confirma(visitas, c.cvePaciente + "|" + c.cveVisitaDom, disp, () => c.accion = 10);
                        return req;
                    }
            }
            throw new KeyNotFoundException(metodo);
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8731;
            Servicio.Iniciar(puerto);
            Console.WriteLine("SICService (stand-in) en http://127.0.0.1:" + puerto + "/ ; Ctrl+C para terminar.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
