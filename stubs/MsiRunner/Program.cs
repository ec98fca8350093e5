// Stand-in for MsiRunner: the real one installs the MSI it is given and restarts the product.
// This one appends the arguments it was given to the install log that the updater names (its second argument) and exits.
using System;
using System.IO;

namespace MsiRunner
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            File.AppendAllText(args[1], "MsiRunner started: \"" + string.Join("\" \"", args) + "\"" + Environment.NewLine);
        }
    }
}
