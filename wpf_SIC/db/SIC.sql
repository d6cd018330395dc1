-- Schema of the SIC database (SIC.mdb): every table the program reads or writes, the rows that must
-- exist before any job runs, and the saved queries BASALES and PACIENTESTOTALES.

CREATE TABLE CBaseDatos (acceso TEXT, servidor INTEGER);
CREATE TABLE CJurisdiccionActivador (cveEntidad INTEGER, cveJurisdiccion INTEGER, clave TEXT, cveDispositivo TEXT, validado TEXT, clues TEXT, fechaInstalacion DATETIME, accion INTEGER);
CREATE TABLE CEntidad (cveEntidad INTEGER, descripcion TEXT);
CREATE TABLE CEstado (cveEntidad INTEGER, descripcionCorta TEXT);
CREATE TABLE CJurisdiccion (cveEntidad INTEGER, cveJurisdiccion INTEGER, descripcion TEXT);
CREATE TABLE CMunicipio (cveEntidad INTEGER, cveJurisdiccion INTEGER, cveMunicipio INTEGER, descripcion TEXT);
CREATE TABLE CLocalidad (cveEntidad INTEGER, cveEstado INTEGER, cveJurisdiccion INTEGER, cveMunicipio INTEGER, cveLocalidad INTEGER, descripcion TEXT);
CREATE TABLE CInstitucion (cveInstitucion INTEGER, descripcion TEXT);
CREATE TABLE CUnidadMedica (cveInstitucion INTEGER, cveEntidad INTEGER, cveJurisdiccion INTEGER, cveMunicipio INTEGER, cveLocalidad INTEGER, cveUnidadMedica INTEGER, clues TEXT, descripcion TEXT, fechaActualizacion TEXT);
CREATE TABLE COperadoraCelular (cveOpCelular INTEGER, Descripcion TEXT);
CREATE TABLE CReferencia (cveReferencia INTEGER, descripcion TEXT);
CREATE TABLE CMotivoBaja (cveMotivoBaja INTEGER, descripcion TEXT);
CREATE TABLE CGradoTabaco (cveGrado INTEGER, descripcion TEXT);
CREATE TABLE CResultadovisita (cveResultado INTEGER, descripcion TEXT);
CREATE TABLE CTraNoFarma (cveTraNoFarma INTEGER, descripcion TEXT);
CREATE TABLE CProteinuria (cveProteinuria INTEGER, descripcion TEXT);
CREATE TABLE CComplicaciones (cveComplicacion INTEGER, descripcion TEXT);
CREATE TABLE CTraFarma (cveTraFarma INTEGER, descripcion TEXT, cveGrupo INTEGER);
CREATE TABLE CRevisionPies (cveRevPies INTEGER, descripcion TEXT);
CREATE TABLE CGrupoEdad (cveGrupo INTEGER, descripcion TEXT);
CREATE TABLE CPatologia (cvePatologia INTEGER, descripcion TEXT);
CREATE TABLE CPatologiaReporte (cvePatologia INTEGER, descripcion TEXT);
CREATE TABLE CEstatusPaciente (cveEstatus INTEGER, descripcion TEXT);
CREATE TABLE CTipoConsulta (cveTipo INTEGER, descripcion TEXT);
CREATE TABLE CTipoConsultaUNEME (cveTipo INTEGER, descripcion TEXT);
CREATE TABLE CTipoControl (cveControl INTEGER, descripcion TEXT);
CREATE TABLE CFechaProxima (cveTipoFecha INTEGER, descripcion TEXT);
CREATE TABLE DPaciente (cvePaciente TEXT, nombre TEXT, aPaterno TEXT, aMaterno TEXT, fecNacimiento DATETIME, cveSexo INTEGER, curp TEXT, numExpediente TEXT, etnia INTEGER, talla DOUBLE, domicilioPrimario TEXT, domicilioSecundario TEXT, clues TEXT, edad INTEGER, cveEstatus INTEGER, cveEstatusSis INTEGER, cveAfiliacion INTEGER, numAfiliacion TEXT, telefono TEXT, cveEntidad INTEGER, idOrigen INTEGER, fecActualizacion DATETIME, fecCaptura DATETIME, fecEstimada INTEGER, email TEXT, telefonoFijo TEXT, fecIngreso DATETIME, fecReingreso DATETIME, fecSincronizacion DATETIME);
CREATE TABLE DControl (cvePaciente TEXT, cveCita INTEGER, hashConsulta TEXT, fecCita DATETIME, fecProxCita DATETIME, peso DOUBLE, imc DOUBLE, cc DOUBLE, preobesidad INTEGER, sistolica INTEGER, diastolica INTEGER, prehipertenso INTEGER, glucemia INTEGER, cveMedicion INTEGER, hbA1c1 DOUBLE, prediabetico INTEGER, fondoOjo INTEGER, revisPies INTEGER, colesTotal INTEGER, colesLDL INTEGER, colesHDL INTEGER, trigliceridos INTEGER, albuminuria INTEGER, creatinina DOUBLE, proteinuria INTEGER, controlDM INTEGER, controlHTA INTEGER, controlObesidad INTEGER, controlDislip INTEGER, controlSindrome INTEGER, cveEstatus INTEGER, fecCaptura DATETIME, fechaActualizacion DATETIME, gradoTabaco INTEGER, cveReferencia INTEGER, cveMotivoBaja INTEGER, influenza INTEGER DEFAULT 0, numSesionesGAM INTEGER DEFAULT 0, fecSincronizacion DATETIME);
CREATE TABLE DTraNoFarma (cvePaciente TEXT, cveCita INTEGER, cveTraNoFarma INTEGER, fecActualizacion DATETIME, cveEstatus INTEGER);
CREATE TABLE DTraFarma (cvePaciente TEXT, cveCita INTEGER, cveTraFarma INTEGER, cveTextBox INTEGER, fecActualizacion DATETIME, cveEstatus INTEGER);
CREATE TABLE DComplicaciones (cvePaciente TEXT, cveCita INTEGER, cveComplicacion INTEGER, fecActualizacion DATETIME, cveEstatus INTEGER);
CREATE TABLE DBasalDM (cvePaciente TEXT, fecIngreso DATETIME, tipo INTEGER, anioDx INTEGER, aniosEvoluc INTEGER, tipoDeteccion INTEGER, trataFarma INTEGER, trataNoFarma INTEGER, glucemia INTEGER, hbA1c1 DOUBLE, tipoRevPies INTEGER, fondoDeOjo INTEGER, fecCaptura DATETIME, fecActualizacion DATETIME);
CREATE TABLE DBasalHTA (cvePaciente TEXT, fecIngreso DATETIME, anioDx INTEGER, aniosEvoluc INTEGER, tipoDeteccion INTEGER, trataFarma INTEGER, trataNoFarma INTEGER, sistolica INTEGER, diastolica INTEGER, fecCaptura DATETIME, fecActualizacion DATETIME);
CREATE TABLE DBasalObesidad (cvePaciente TEXT, fecIngreso DATETIME, anioDx INTEGER, aniosEvoluc INTEGER, tipoDeteccion INTEGER, trataFarma INTEGER, trataNoFarma INTEGER, peso DOUBLE, imc DOUBLE, cc DOUBLE, fecCaptura DATETIME, fecActualizacion DATETIME);
CREATE TABLE DBasalDislipidemia (cvePaciente TEXT, fecIngreso DATETIME, anioDx INTEGER, aniosEvoluc INTEGER, tipoDeteccion INTEGER, trataFarma INTEGER, trataNoFarma INTEGER, colesTotal INTEGER, colesLDL INTEGER, colesHDL INTEGER, trigliceridos INTEGER, fecCaptura DATETIME, fecActualizacion DATETIME);
CREATE TABLE DBasalSM (cvePaciente TEXT, fecIngreso DATETIME, anioDx INTEGER, aniosEvoluc INTEGER, fecCaptura DATETIME, fecActualizacion DATETIME);
CREATE TABLE DAntecedentesFam (cvePaciente TEXT, cveAntecedente INTEGER, cveFamiliar INTEGER, fecActualizacion DATETIME, cveEstatus INTEGER);
CREATE TABLE DAntecedentesPers (cvePaciente TEXT, cveAntecedente INTEGER, fecActualizacion DATETIME, cveEstatus INTEGER);
CREATE TABLE DAntecedentes (cvePaciente TEXT, cveEstatus INTEGER);
CREATE TABLE DDiagnostico (cvePaciente TEXT, cveEstatus INTEGER);
CREATE TABLE DResultadoVisDom (cvePaciente TEXT, cveVisitaDom INTEGER, fecVisita DATETIME, resultadovisita INTEGER, fecproxcita DATETIME, observaciones TEXT, cveEstatus INTEGER, fecCaptura DATETIME, fecSincronizacion DATETIME);
CREATE TABLE DSincronizacion (cveSincronizacion TEXT, fecSincronizacion DATETIME, pacientesTotales INTEGER DEFAULT 0, pacientesEnviados INTEGER DEFAULT 0, pacientesEnviadosError INTEGER DEFAULT 0, pacientesDescarga INTEGER DEFAULT 0, pacientesDescOk INTEGER DEFAULT 0, pacientesDescError INTEGER DEFAULT 0, consultasTotales INTEGER DEFAULT 0, consultasEnviadas INTEGER DEFAULT 0, consultasEnviadasError INTEGER DEFAULT 0, consultasDescarga INTEGER DEFAULT 0, consultasDescOk INTEGER DEFAULT 0, consultasDescError INTEGER DEFAULT 0, visitasTotales INTEGER DEFAULT 0, visitasEnviadas INTEGER DEFAULT 0, visitasEnviadasError INTEGER DEFAULT 0, visitasDescarga INTEGER DEFAULT 0, visitasDescOk INTEGER DEFAULT 0, visitasDescError INTEGER DEFAULT 0);
CREATE TABLE DPersonalizar (idPersonalizar COUNTER PRIMARY KEY, clues TEXT, usuario TEXT, cveEstatus INTEGER);
CREATE TABLE DUsuarios (usuario TEXT, contrasena TEXT, nombre TEXT, aPaterno TEXT, aMaterno TEXT, clues TEXT, rol TEXT, email TEXT, fechaNacimiento TEXT, rfc TEXT, salt TEXT);

INSERT INTO CBaseDatos (acceso, servidor) VALUES ('C:\SIC\SIC.mdb', 0);
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (1, 'Aguascalientes');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (2, 'Baja California');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (3, 'Baja California Sur');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (4, 'Campeche');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (5, 'Coahuila de Zaragoza');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (6, 'Colima');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (7, 'Chiapas');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (8, 'Chihuahua');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (9, 'Ciudad de México');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (10, 'Durango');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (11, 'Guanajuato');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (12, 'Guerrero');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (13, 'Hidalgo');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (14, 'Jalisco');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (15, 'México');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (16, 'Michoacán de Ocampo');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (17, 'Morelos');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (18, 'Nayarit');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (19, 'Nuevo León');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (20, 'Oaxaca');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (21, 'Puebla');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (22, 'Querétaro');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (23, 'Quintana Roo');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (24, 'San Luis Potosí');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (25, 'Sinaloa');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (26, 'Sonora');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (27, 'Tabasco');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (28, 'Tamaulipas');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (29, 'Tlaxcala');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (30, 'Veracruz de Ignacio de la Llave');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (31, 'Yucatán');
INSERT INTO CEntidad (cveEntidad, descripcion) VALUES (32, 'Zacatecas');
INSERT INTO CRevisionPies (cveRevPies, descripcion) VALUES (1, 'Sin alteraciones');
INSERT INTO CRevisionPies (cveRevPies, descripcion) VALUES (2, 'Con alteraciones');
INSERT INTO CRevisionPies (cveRevPies, descripcion) VALUES (3, 'Con úlcera');
INSERT INTO CRevisionPies (cveRevPies, descripcion) VALUES (4, 'Con amputación');
INSERT INTO CRevisionPies (cveRevPies, descripcion) VALUES (5, 'No se realizó');
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (1, 'Metformina', 1);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (2, 'Glibenclamida', 1);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (3, 'Insulina NPH', 1);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (4, 'Insulina rápida', 1);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (5, 'Acarbosa', 1);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (6, 'Captopril', 2);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (7, 'Enalapril', 2);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (8, 'Losartán', 2);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (9, 'Hidroclorotiazida', 2);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (10, 'Metoprolol', 2);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (11, 'Amlodipino', 2);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (12, 'Pravastatina', 3);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (13, 'Atorvastatina', 3);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (14, 'Bezafibrato', 3);
INSERT INTO CTraFarma (cveTraFarma, descripcion, cveGrupo) VALUES (15, 'Orlistat', 4);
INSERT INTO CReferencia (cveReferencia, descripcion) VALUES (1, 'Segundo nivel');
INSERT INTO CReferencia (cveReferencia, descripcion) VALUES (2, 'Tercer nivel');
INSERT INTO CReferencia (cveReferencia, descripcion) VALUES (3, 'UNEME de enfermedades crónicas');
INSERT INTO CReferencia (cveReferencia, descripcion) VALUES (4, 'Otra unidad');
INSERT INTO CMotivoBaja (cveMotivoBaja, descripcion) VALUES (1, 'Abandono');
INSERT INTO CMotivoBaja (cveMotivoBaja, descripcion) VALUES (2, 'Cambio de domicilio');
INSERT INTO CMotivoBaja (cveMotivoBaja, descripcion) VALUES (3, 'Defunción');
INSERT INTO CMotivoBaja (cveMotivoBaja, descripcion) VALUES (4, 'Traslado a otra unidad');
INSERT INTO CMotivoBaja (cveMotivoBaja, descripcion) VALUES (5, 'Alta');
INSERT INTO CMotivoBaja (cveMotivoBaja, descripcion) VALUES (6, 'Otro');
INSERT INTO CGradoTabaco (cveGrado, descripcion) VALUES (1, 'I');
INSERT INTO CGradoTabaco (cveGrado, descripcion) VALUES (2, 'II');
INSERT INTO CGradoTabaco (cveGrado, descripcion) VALUES (3, 'III');
INSERT INTO CGradoTabaco (cveGrado, descripcion) VALUES (4, 'IV');
INSERT INTO CGradoTabaco (cveGrado, descripcion) VALUES (5, 'V');
INSERT INTO CPatologia (cvePatologia, descripcion) VALUES (1, 'Hipertensión arterial');
INSERT INTO CPatologia (cvePatologia, descripcion) VALUES (2, 'Dislipidemia');
INSERT INTO CPatologia (cvePatologia, descripcion) VALUES (3, 'Obesidad');
INSERT INTO CPatologia (cvePatologia, descripcion) VALUES (4, 'Síndrome metabólico');
INSERT INTO CPatologia (cvePatologia, descripcion) VALUES (5, 'Diabetes mellitus');
INSERT INTO CTipoControl (cveControl, descripcion) VALUES (1, 'Controlado');
INSERT INTO CTipoControl (cveControl, descripcion) VALUES (2, 'No controlado');
INSERT INTO CTipoControl (cveControl, descripcion) VALUES (3, 'Todos');
INSERT INTO CTipoConsultaUNEME (cveTipo, descripcion) VALUES (1, 'Primera consulta');
INSERT INTO CTipoConsultaUNEME (cveTipo, descripcion) VALUES (2, 'Segunda consulta');
INSERT INTO CTipoConsultaUNEME (cveTipo, descripcion) VALUES (3, 'Tercera consulta');
INSERT INTO CResultadovisita (cveResultado, descripcion) VALUES (1, 'Paciente localizado');
INSERT INTO CResultadovisita (cveResultado, descripcion) VALUES (2, 'Paciente no localizado');
INSERT INTO CResultadovisita (cveResultado, descripcion) VALUES (3, 'Domicilio no encontrado');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (1, '20 a 30 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (2, '31 a 40 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (3, '41 a 50 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (4, '51 a 60 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (5, '61 a 70 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (6, '71 a 80 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (7, '81 a 90 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (8, '91 a 100 años');
INSERT INTO CGrupoEdad (cveGrupo, descripcion) VALUES (9, '101 años y más');
INSERT INTO CEstatusPaciente (cveEstatus, descripcion) VALUES (1, 'Ingreso');
INSERT INTO CEstatusPaciente (cveEstatus, descripcion) VALUES (2, 'Reingreso');
INSERT INTO CEstatusPaciente (cveEstatus, descripcion) VALUES (3, 'En tratamiento');
INSERT INTO CEstatusPaciente (cveEstatus, descripcion) VALUES (4, 'Baja');
INSERT INTO CTipoConsulta (cveTipo, descripcion) VALUES (1, 'Todas las consultas');
INSERT INTO CTipoConsulta (cveTipo, descripcion) VALUES (2, 'Última consulta');
INSERT INTO CTipoConsulta (cveTipo, descripcion) VALUES (3, 'Concentrado de la última consulta');
INSERT INTO CFechaProxima (cveTipoFecha, descripcion) VALUES (1, 'Hoy');
INSERT INTO CFechaProxima (cveTipoFecha, descripcion) VALUES (2, 'Periodo');
INSERT INTO CPatologiaReporte (cvePatologia, descripcion) VALUES (1, 'Hipertensión arterial');
INSERT INTO CPatologiaReporte (cvePatologia, descripcion) VALUES (2, 'Dislipidemia');
INSERT INTO CPatologiaReporte (cvePatologia, descripcion) VALUES (3, 'Obesidad');
INSERT INTO CPatologiaReporte (cvePatologia, descripcion) VALUES (4, 'Síndrome metabólico');
INSERT INTO CPatologiaReporte (cvePatologia, descripcion) VALUES (5, 'Diabetes mellitus');

CREATE VIEW BASALES AS
SELECT DP.cvePaciente, DM.fecIngreso AS fecIngresodm, HTA.fecIngreso AS fecIngresohta, OBE.fecIngreso AS fecIngresoobe,
DIS.fecIngreso AS fecIngresoDislip, SM.fecIngreso AS fecIngresosm, DP.fecIngreso AS fecIngresoUnidad
FROM ((((DPaciente AS DP LEFT JOIN DBasalDM AS DM ON DP.cvePaciente = DM.cvePaciente)
LEFT JOIN DBasalHTA AS HTA ON DP.cvePaciente = HTA.cvePaciente)
LEFT JOIN DBasalObesidad AS OBE ON DP.cvePaciente = OBE.cvePaciente)
LEFT JOIN DBasalDislipidemia AS DIS ON DP.cvePaciente = DIS.cvePaciente)
LEFT JOIN DBasalSM AS SM ON DP.cvePaciente = SM.cvePaciente;

CREATE VIEW PACIENTESTOTALES AS
SELECT DP.cvePaciente, DP.nombre, DP.aPaterno, DP.aMaterno, DP.fecNacimiento, DP.edad, DP.numExpediente,
DP.cveEstatusSis AS SIS, IIf(DC.cveMotivoBaja Is Null, -1, DC.cveMotivoBaja) AS motivo, DP.clues
FROM (DPaciente AS DP LEFT JOIN (SELECT cvePaciente, Max(cveCita) AS cita FROM DControl GROUP BY cvePaciente) AS U
ON DP.cvePaciente = U.cvePaciente)
LEFT JOIN DControl AS DC ON (U.cvePaciente = DC.cvePaciente AND U.cita = DC.cveCita);

-- Saved queries of the reports (bsnReportes). Flags are 1 or 0, and codes keep -1 for "not captured".
-- rpacientesbasales: a patient with at least one consultation and the baseline of each of his diseases.
CREATE VIEW rpacientesbasales AS
SELECT DP.cvePaciente, DP.nombre, DP.aPaterno, DP.aMaterno, DP.edad, DP.cveSexo, DP.talla,
DM.fecIngreso AS fecIngresodm, DM.aniosEvoluc AS aniosEvolucdm, DM.tipo, DM.glucemia, DM.hbA1c1,
HTA.fecIngreso AS fecIngresohta, HTA.aniosEvoluc AS aniosEvoluchta, HTA.sistolica, HTA.diastolica,
OBE.fecIngreso AS fecIngresoobe, OBE.aniosEvoluc AS aniosEvolucobe, OBE.peso, OBE.imc, OBE.cc,
DIS.fecIngreso AS fecIngresoDislip, DIS.aniosEvoluc AS aniosEvolucDislip, DIS.colesTotal, DIS.colesLDL, DIS.colesHDL, DIS.trigliceridos,
SM.fecIngreso AS fecIngresosm, SM.aniosEvoluc AS aniosEvolucsm, DP.clues
FROM ((((DPaciente AS DP LEFT JOIN DBasalDM AS DM ON DP.cvePaciente = DM.cvePaciente)
LEFT JOIN DBasalHTA AS HTA ON DP.cvePaciente = HTA.cvePaciente)
LEFT JOIN DBasalObesidad AS OBE ON DP.cvePaciente = OBE.cvePaciente)
LEFT JOIN DBasalDislipidemia AS DIS ON DP.cvePaciente = DIS.cvePaciente)
LEFT JOIN DBasalSM AS SM ON DP.cvePaciente = SM.cvePaciente
WHERE DP.cvePaciente In (SELECT cvePaciente FROM DControl);

-- RPACIENTESCITAS: each consultation, with its number of non-drug treatments, drugs and complications.
CREATE VIEW RPACIENTESCITAS AS
SELECT DC.cvePaciente, DC.cveCita, DC.fecCita, DC.peso, DC.imc, DC.preobesidad, DC.cc, DC.sistolica, DC.diastolica, DC.glucemia, DC.cveMedicion,
DC.hbA1c1, DC.fondoOjo, DC.revisPies, DC.colesTotal, DC.colesLDL, DC.colesHDL, DC.trigliceridos, DC.albuminuria, DC.creatinina,
DC.controlDM, DC.controlHTA, DC.controlObesidad, DC.controlDislip, DC.controlSindrome,
(SELECT Count(*) FROM DTraNoFarma AS N WHERE N.cvePaciente = DC.cvePaciente AND N.cveCita = DC.cveCita) AS noFarma,
(SELECT Count(*) FROM DTraFarma AS F WHERE F.cvePaciente = DC.cvePaciente AND F.cveCita = DC.cveCita) AS farma,
DC.numSesionesGAM AS gam,
(SELECT Count(*) FROM DComplicaciones AS C WHERE C.cvePaciente = DC.cvePaciente AND C.cveCita = DC.cveCita) AS comp,
DC.gradoTabaco, DC.cveReferencia, DC.cveMotivoBaja, DC.influenza, DP.clues
FROM DControl AS DC INNER JOIN DPaciente AS DP ON DC.cvePaciente = DP.cvePaciente;

-- RPACIENTESNOMINALFINAL: each consultation with the patient, his diseases (has a baseline row) and his
-- status as CEstatusPaciente codes it: 4 Baja (a discharge reason), 2 Reingreso (a readmission date),
-- 1 Ingreso (first consultation), 3 En tratamiento. FecCita is the day of the consultation.
CREATE VIEW RPACIENTESNOMINALFINAL AS
SELECT DP.cvePaciente, DP.nombre, DP.aPaterno, DP.aMaterno,
IIf(R.cveMotivoBaja > 0, 4, IIf(DP.fecReingreso Is Not Null, 2, IIf(R.cveCita = 1, 1, 3))) AS estatus, DP.edad, DP.cveSexo,
IIf(DP.cvePaciente In (SELECT cvePaciente FROM DBasalDM), 1, 0) AS diabeticos,
IIf(DP.cvePaciente In (SELECT cvePaciente FROM DBasalHTA), 1, 0) AS hipertensos,
IIf(DP.cvePaciente In (SELECT cvePaciente FROM DBasalObesidad), 1, 0) AS obe,
IIf(DP.cvePaciente In (SELECT cvePaciente FROM DBasalDislipidemia), 1, 0) AS dislip,
IIf(DP.cvePaciente In (SELECT cvePaciente FROM DBasalSM), 1, 0) AS sindrome,
R.cveCita, DateValue(R.fecCita) AS FecCita, R.peso, R.imc, R.preobesidad, R.cc, R.sistolica, R.diastolica, R.glucemia, R.cveMedicion, R.hbA1c1,
R.fondoOjo, R.revisPies, R.colesTotal, R.colesLDL, R.colesHDL, R.trigliceridos, R.albuminuria, R.creatinina,
R.controlDM, R.controlHTA, R.controlObesidad, R.controlDislip, R.controlSindrome, R.noFarma, R.farma AS medicamentos, R.gam, R.comp AS complicaciones,
R.gradoTabaco, R.cveReferencia, R.cveMotivoBaja, R.influenza, DP.clues
FROM DPaciente AS DP INNER JOIN RPACIENTESCITAS AS R ON DP.cvePaciente = R.cvePaciente;

-- RPACIENTESNOMINALFINALULTIMACITA: the same, for the last consultation of each patient only.
CREATE VIEW RPACIENTESNOMINALFINALULTIMACITA AS
SELECT N.* FROM RPACIENTESNOMINALFINAL AS N INNER JOIN (SELECT cvePaciente, Max(cveCita) AS cita FROM DControl GROUP BY cvePaciente) AS U
ON (N.cvePaciente = U.cvePaciente AND N.cveCita = U.cita);

-- RPACIENTESENCABEZADO: the patient's status (esis, as in the nominal report) and his latest consultation date.
CREATE VIEW RPACIENTESENCABEZADO AS
SELECT U.cvePaciente AS cvePacient, U.estatus AS esis, U.clues, M.maxFecCita
FROM RPACIENTESNOMINALFINALULTIMACITA AS U INNER JOIN (SELECT cvePaciente, Max(fecCita) AS maxFecCita FROM DControl GROUP BY cvePaciente) AS M
ON U.cvePaciente = M.cvePaciente;

-- RUNEMEPACIENTESFINAL, 2 and 3: the first, second and third consultations (CTipoConsultaUNEME), with the
-- patient's address and phones.
CREATE VIEW RUNEMEPACIENTESFINAL AS
SELECT N.*, DP.domicilioPrimario AS domicilioprimario, DP.domicilioSecundario AS domiciliosecundario, DP.telefonoFijo AS telefonofijo, DP.telefono AS celular, DP.email
FROM RPACIENTESNOMINALFINAL AS N INNER JOIN DPaciente AS DP ON N.cvePaciente = DP.cvePaciente
WHERE N.cveCita = 1;

CREATE VIEW RUNEMEPACIENTESFINAL2 AS
SELECT N.*, DP.domicilioPrimario AS domicilioprimario, DP.domicilioSecundario AS domiciliosecundario, DP.telefonoFijo AS telefonofijo, DP.telefono AS celular, DP.email
FROM RPACIENTESNOMINALFINAL AS N INNER JOIN DPaciente AS DP ON N.cvePaciente = DP.cvePaciente
WHERE N.cveCita = 2;

CREATE VIEW RUNEMEPACIENTESFINAL3 AS
SELECT N.*, DP.domicilioPrimario AS domicilioprimario, DP.domicilioSecundario AS domiciliosecundario, DP.telefonoFijo AS telefonofijo, DP.telefono AS celular, DP.email
FROM RPACIENTESNOMINALFINAL AS N INNER JOIN DPaciente AS DP ON N.cvePaciente = DP.cvePaciente
WHERE N.cveCita = 3;
