using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using wpf_SIC.App_Code.ClasesAplicacion;
using System.Windows;
using wpf_SIC.utileria;

//Metodos que son compartidos por los accesos de la capa de datos.
public class bsn
{
    protected DataConexion datacon;
    protected SqlParameter[] parameters;
    protected OleDbParameter[] parametersOleDb;
    protected DataTable sqlDT;

  
}
