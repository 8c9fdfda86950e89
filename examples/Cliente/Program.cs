/*
 * Command-line client for the Kactus server: args are server, port, user and password, in that
 * order. It logs in, and only when ProgramLogin returns 0 does it print the server date and the
 * provider names before disposing the client.
 */
using System;
using KNmComobBD;

namespace Cliente
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var kactus = new KNmComob();
            kactus.Set_Appserver(args[0], args[1]);
            Object pDataOUT; string pStError;
            int result = kactus.ProgramLogin(new Object[] { args[2], args[3] }, out pDataOUT, out pStError);
            Console.WriteLine("ProgramLogin: " + result + " " + pStError);
            if (result == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
                Console.WriteLine("AS_GetProviderNames: " + ((Midas.IAppServer)kactus).AS_GetProviderNames());
            }
            kactus.Dispose();
        }
    }
}
