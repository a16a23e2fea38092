using Midas;
using System;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Security;
using KactusDiscovery;

namespace KGnLoadXBD
{
    [Guid("1610253F-89FB-4E48-B234-D57CA4F97F4F"), ProgId("KGnLoadXBD.KGnLoadX"), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
    public class KGnLoadX : IKGnLoadX, IAppServer, IDisposable
    {
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private KGnLoadXBD.ServiceReference.IKGnLoadXWCF com;

        object g_data_in;
        object g_data_out;
        string g_Txterror;

        string g_host;
        string g_port;

        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (result == null) ? DBNull.Value : result;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (result == null) ? DBNull.Value : result;
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] vParams;
            if (Params is object[] && !(Params is DBNull))
            {
                vParams = (object[])Params;
            }
            else
            {
                vParams = new object[1];
                vParams[0] = Params;
            }
            try
            {
                object returnVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
                Params = "";
                return returnVal;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object returnVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
                Params = "";
                return returnVal;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object returnVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
                Params = "";
                return returnVal;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] vData;
            if (!(Data is DBNull))
            {
                vData = (object[])Data;
            }
            else
            {
                vData = new object[1];
                vData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, vData);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vData);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] vDataIN = (object[])p_data_in;
                object[] vDataOUT;
                int Login = com.ProgramLogin(vDataIN, out vDataOUT, out p_txtError);
                p_data_out = vDataOUT;
                return Login;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                p_data_out = 0;
                p_txtError = communicationException.Message;
                return 1;
            }
            catch (TimeoutException timeoutException)
            {
                p_data_out = 0;
                p_txtError = timeoutException.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] vDataIN;
            if (pDataIN is DBNull)
            {
                vDataIN = new object[1];
                vDataIN[0] = "";
            }
            else
            {
                vDataIN = (object[])pDataIN;
            }
            try
            {
                object[] vDataOUT;
                int Proceso = com.Generic(vDataIN, out vDataOUT);
                pDataOUT = vDataOUT;
                return Proceso;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] vArrPrograma = (object[])pArrPrograma;
                object[] vDataOUT;
                com.BuscarPathProgramaArreglo(vArrPrograma, pStParams, pStTipUsua, pStCodUsua, out vDataOUT);
                pDataOUT = vDataOUT;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] vDataIN = (object[])pDataIN;
                return com.GenerarRMT(vDataIN);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] vDataIN = (object[])pDataIN;
                com.AsignaEmpresa(vDataIN);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] vDataIN = (object[])pDataIN;
                object[] vDataOUT;
                int ejec = com.EjecutarSQL(vDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return ejec;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] vDataIN = (object[])pDataIN;
                object[] vDataOUT;
                int ejec = com.EjecutarSQL(vDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return ejec;
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #region MIDAS Properties

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<KGnLoadXBD.ServiceReference.IKGnLoadXWCF>(host, port).Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
        #endregion

    }

    [Guid("BE5EFF5A-EB18-4EEF-B750-F27595C3561E"), ComVisible(true)]
    public interface IKGnLoadX
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

namespace KGnLoadXBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKGnLoadXWCF", SessionMode = SessionMode.Required)]
    public interface IKGnLoadXWCF
    {
        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKGnLoadXWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AS_GetRecords", ReplyAction = "http://kactus/IKGnLoadXWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AS_DataRequest", ReplyAction = "http://kactus/IKGnLoadXWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKGnLoadXWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AS_GetParams", ReplyAction = "http://kactus/IKGnLoadXWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AS_RowRequest", ReplyAction = "http://kactus/IKGnLoadXWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AS_Execute", ReplyAction = "http://kactus/IKGnLoadXWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/ProgramLogin", ReplyAction = "http://kactus/IKGnLoadXWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/Generic", ReplyAction = "http://kactus/IKGnLoadXWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKGnLoadXWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKGnLoadXWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKGnLoadXWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/GenerarRMT", ReplyAction = "http://kactus/IKGnLoadXWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKGnLoadXWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKGnLoadXWCF/EjecutarSQL", ReplyAction = "http://kactus/IKGnLoadXWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
