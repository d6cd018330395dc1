/*
 * Each test builds its own database through BaseDatos, which points SIC_DB_DIR at a new temporary
 * folder, then calls bsnAcceso and usuarios against it. The tests also set process-wide state (the
 * culture, the environment variable, varGlobales), so each one starts from Nueva or Activada
 * rather than from what an earlier test left.
 */
using System;
using System.Data;
using extensiones;
using wpf_SIC.App_Code.Business;
using Xunit;

namespace SIC.Tests
{
    // Start, activation and login, through bsnAcceso and usuarios as App, activador and log_in call them.
    public class AccesoTests
    {
        /// <summary>
        /// Reads the validado column of the first row as a number: 0 on a new database, 1 once
        /// Activada has run.
        /// </summary>
        private static int Validadas()
        {
            return Convert.ToInt32(new bsnAcceso().existeJurisdiccionValidada().Rows[0]["validado"]);
        }

        [Fact]
        public void ArranqueAbreActivacionSinJurisdiccionValidadaYLoginDespues()
        {
            // Activada builds a second, separate database, so the checks before it see the
            // catalogue as shipped, with no activation.
            BaseDatos.Nueva();
            Assert.Equal(0, Validadas());
            // syncSIC's unit download asks from the fixed start date while no unit is stored.
            Assert.Equal("01/01/2014", new bsnSincronizar().obtenerFechaMaxima());
            // With no argument the device is DISPOSITIVO-A, which obtenerDispositivo returns.
            BaseDatos.Activada();
            Assert.Equal(1, Validadas());
            Assert.Equal("DISPOSITIVO-A", new bsnAcceso().obtenerDispositivo());
        }

        [Fact]
        public void ActivacionRechazaUnCodigoErroneoYLlenaSusCombos()
        {
            BaseDatos.Activada();
            bsnAcceso acceso = new bsnAcceso();
            // Activada stored the code CLAVE-DE-PRUEBA for entity 9 and jurisdiction 1, so only
            // that code gives existe = 1.
            Assert.Equal(0, Convert.ToInt32(acceso.activaSoftware(9, 1, "CODIGO-ERRONEO").Rows[0]["existe"]));
            Assert.Equal(1, Convert.ToInt32(acceso.activaSoftware(9, 1, "CLAVE-DE-PRUEBA").Rows[0]["existe"]));
            // Activada adds no entity, so the 32 rows come from SIC.sql.
            Assert.Equal(32, acceso.cargaEntidades().Rows.Count);
            Assert.Equal("JURISDICCION UNO", acceso.cargaJurisdiccionesxEntidad("9").Rows[0]["descripcion"]);
            Assert.Equal(BaseDatos.Clues, acceso.cargaUnidadesxJurisdiccion("9", "1").Rows[0]["clues"]);
            Assert.Equal(BaseDatos.Clues, acceso.cargaDescripcionUnidades("9", "1", "1").Rows[0]["clues"]);
        }

        // log_in.ingresar: the name must exist, the CLUES must belong to the activated
        // jurisdiction, a CLUES's first login creates its user, later ones find it.
        [Fact]
        public void IngresoPrimeroCreaElUsuarioYDespuesLoEncuentra()
        {
            BaseDatos.Activada();
            usuarios usuario = new usuarios();
            Assert.False(usuario.validarExisteRegistro("CUnidadMedica", "clues", ""));
            Assert.True(usuario.validarExisteRegistro("CUnidadMedica", "clues", BaseDatos.Clues));
            Assert.False(usuario.validarExisteRegistro("DUsuarios", "usuario", BaseDatos.Clues));

            // These values are read back from the stored activation, which Activada set to 9 and
            // 1.
            DataTable activacion = new bsnAcceso().obtieneDatosActivacion();
            int entidad = int.Parse(activacion.Rows[0]["cveEntidad"].ToString());
            int jurisdiccion = int.Parse(activacion.Rows[0]["cveJurisdiccion"].ToString());
            Assert.Equal(1, Convert.ToInt32(new bsnAcceso().cluesValida(entidad, jurisdiccion, BaseDatos.Clues).Rows[0]["existe"]));
            Assert.Equal(0, Convert.ToInt32(new bsnAcceso().cluesValida(entidad, jurisdiccion, "DFSSA999999").Rows[0]["existe"]));

            // A new random salt (a GUID's bytes in Base64) is hashed with the password and stored
            // beside it.
            string salt = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            usuario.cveUsuario = BaseDatos.Clues;
            usuario.contraseña = clsGeneral.getHashedPassUsingSalt("clave-inicial", salt);
            usuario.clues = usuario.nombre = usuario.aPaterno = usuario.aMaterno = BaseDatos.Clues;
            usuario.salt = salt;
            // These are static values, set before insertarUsuario and before obtIdUsuario, which
            // takes no name as an argument.
            varGlobales.esClues = true;
            Assert.Equal("OK", usuario.insertarUsuario(usuario));
            varGlobales.nombreUsuario = BaseDatos.Clues;
            Assert.Equal(BaseDatos.Clues, usuario.obtIdUsuario().Rows[0]["usuario"]);
            Assert.True(new usuarios().validarExisteRegistro("DUsuarios", "usuario", BaseDatos.Clues));
        }
    }
}
