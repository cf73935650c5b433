// Replacement for the city of Fortaleza's NFS-e web service: starts ServidorPrefeitura on the
// prefix given on the command line, such as http://127.0.0.1:8090/, and runs until stopped.
using System;
using System.Threading;

namespace prefeitura_fortaleza
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int atraso = 0;
            if (args.Length != 1 && !(args.Length == 3 && args[1] == "--atraso" && int.TryParse(args[2], out atraso)))
            {
                Console.WriteLine("uso: prefeitura_fortaleza.exe http://127.0.0.1:8090/ [--atraso SEGUNDOS]");
                return 1;
            }
            new ServidorPrefeitura(args[0], atraso).Inicia();
            Console.WriteLine("Serviço da prefeitura (substituto) em " + args[0] + ", lotes processados após " + atraso + " s");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
