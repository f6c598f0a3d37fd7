using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GadgetTests
{
    /// <summary>
    /// Each test starts the gadget through the Sidebar's loop on a fresh local data folder.
    /// </summary>
    public abstract class Gadget
    {
        protected readonly string Data = Directory.CreateTempSubdirectory().FullName;

        protected Gadget()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
        }

        protected string Service => Path.Combine(Data, "SidebarGadget", "ws_sidebargadgetssl_new.txt");

        protected static string Run(params string[] input)
        {
            var output = new StringWriter();
            Sidebar.Program.Run(new StringReader(string.Join("\n", input)), output);
            return output.ToString();
        }
    }
}
