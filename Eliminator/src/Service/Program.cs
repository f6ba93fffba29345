/*
 * Runs the removal once, then prints and logs a completion message and returns exit code 0
 * whatever the steps reported.
 */
using System;

namespace Cylarix.LibUcfe.Service
{
    class Program
    {
        static int Main(string[] args)
        {
            Eliminator eliminator = new Eliminator();

            eliminator.DeployDelete();

            Console.WriteLine("Se ha completado el proceso.");

            Eliminator.Log($"Se ha completado el proceso.");

            return 0;
        }
    }
}
