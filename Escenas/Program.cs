// The start: registers the scenes and runs the engine stand-in's player loop from Introduccion
// (Unity's scene 0), one typed command a line (see the README).
using System;
using System.Reflection;
using UnityEngine;

namespace Escenas
{
    public static class Program
    {
        public static void Main()
        {
            RegistrarEscenas();
            Player.Run("Introduccion");
        }

        /// <summary>Every scene of the build: each class of this namespace with a static
        /// Construir() builds the scene of its name.</summary>
        public static void RegistrarEscenas()
        {
            foreach (var tipo in typeof(Program).Assembly.GetTypes())
            {
                var construir = tipo.Namespace == "Escenas" ? tipo.GetMethod("Construir", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null) : null;
                if (construir != null) Player.AddScene(tipo.Name, (Action)Delegate.CreateDelegate(typeof(Action), construir));
            }
        }
    }
}
