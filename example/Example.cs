// Does the client program's part: creates the application server, logs in,
// saves two data packets, reads them back and asks the server's date.
using System;
using KGnLoadXBD;

namespace Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            // The client is used only after Set_Appserver has given it the server's host and port,
            // here taken from args[0] and args[1].
            KGnLoadX server = new KGnLoadX();
            server.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // args[2] and args[3] are user and password. A result of 1 means the login was
            // refused, with the reason in error.
            if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1)
            {
                Console.WriteLine("Error de ingreso: " + error);
                return;
            }
            int errorCount, recsOut;
            // DBNull.Value is passed for parameters, as in the tests.
            object ownerData = null, parameters = DBNull.Value;
            server.AS_ApplyUpdates("Clientes", new byte[] { 1, 2, 3 }, 0, out errorCount, ref ownerData);
            server.AS_ApplyUpdates("Clientes", new byte[] { 4, 5 }, 0, out errorCount, ref ownerData);
            // Count -1 asks for every packet. Against the in-memory BackEnd, the two packets come
            // back joined as 01-02-03-04-05 and recsOut is 2.
            byte[] records = (byte[])server.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Console.WriteLine("Registros: " + recsOut + ", datos: " + BitConverter.ToString(records));
            Console.WriteLine("Fecha del servidor: " + server.BuscarFechaServidor());
            // Dispose closes the channel, so later calls throw.
            server.Dispose();
        }
    }
}
