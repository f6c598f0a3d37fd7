/*
 * Exercises the gadget's settings page by scripting user actions through Run and checking the
 * rendered text. Publish writes the service's data file under the per-test temp folder as
 * key=value lines, which the gadget reads for logins, password changes and version checks.
 * Settings logs in as joao with version 1.1.0, opens the page, then replays the given steps. Tests
 * assert on labels, on the rewritten file and on SilverlightGadget.Settings.
 */
using System.IO;
using System.Linq;
using SilverlightGadgetUtilities;
using Xunit;

namespace GadgetTests
{
    public class SettingsPageTests : Gadget
    {
        /// <summary>
        /// The current password matches both the PASS set by Settings and the published joao=1234,
        /// and the two new fields agree, so this sequence is the one expected to succeed.
        /// </summary>
        static readonly string[] RightPasswords = { "type txtpwdactual 1234", "type txtpwdnova1 5678", "type txtpwdnova2 5678", "click btnconfirm" };

        /// <summary>
        /// The directory is created first because WriteAllLines does not create missing folders.
        /// </summary>
        void Publish(params string[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Service));
            File.WriteAllLines(Service, data);
        }

        /// <summary>
        /// start and input are kept apart so tests can pass RightPasswords as the tail.
        /// </summary>
        static string Settings(string[] start, params string[] input)
        {
            return Run(new[] { "set USER joao", "set PASS 1234", "set VERSION 1.1.0", "settings" }.Concat(start).Concat(input).ToArray());
        }

        [Fact]
        public void WithoutLoginNothingCanBeChanged()
        {
            // No USER or PASS is set here, so the page runs without a login.
            string output = Run("settings", "click btncheckupd");
            Assert.Contains("Label lblpwdvalid: Deve fazer login para alterar definições", output);
            Assert.DoesNotContain("btnchangepwd", output);
            Assert.Contains("Label lblpwdvalid: Login obrigatório\n", output);
        }

        [Fact]
        public void PasswordIsChangedOnTheService()
        {
            Publish("version=1.1.0", "joao=1234");
            // Traced: empty fields give "Campos por preencher", "1" gives "Password atual errada",
            // 9999 against 5678 gives "Nova password não coincide", then RightPasswords succeed.
            string output = Settings(new[] { "click btnchangepwd", "click btnconfirm", "type txtpwdactual 1", "type txtpwdnova1 5678",
                "type txtpwdnova2 5678", "click btnconfirm", "type txtpwdactual 1234", "type txtpwdnova2 9999", "click btnconfirm" }, RightPasswords);
            Assert.Contains("lblpwdvalid2: Campos por preencher", output);
            Assert.Contains("lblpwdvalid2: Password atual errada", output);
            Assert.Contains("lblpwdvalid2: Nova password não coincide", output);
            Assert.Equal(new[] { "version=1.1.0", "joao=5678" }, File.ReadAllLines(Service));
            Assert.Equal("5678", SilverlightGadget.Settings["PASS"]);
            // The final render still shows the last error label, while the image no longer carries
            // opacity 0.
            Assert.EndsWith("PasswordBox txtpwdnova2 [locked]: ****\n          Label lblpwdvalid2: Nova password não coincide\n"
                + "          Button btnconfirm: Confirmar\n          Image imgpwdchanged\n", output);
        }

        [Fact]
        public void ServiceRefusalsAndFaultsAreShown()
        {
            // The file has no joao entry, so the service refuses the change.
            Publish("maria=1234");
            Assert.EndsWith("lblpwdvalid2: Utilizador ou password errados\n          Button btnconfirm: Confirmar\n          Image imgpwdchanged [opacity 0]\n",
                Settings(new[] { "click btnchangepwd" }, RightPasswords));
            // Without the file the service is unreachable, and both the password and update paths
            // must report it rather than fail.
            File.Delete(Service);
            string unreachable = Settings(new[] { "click btnchangepwd" }, RightPasswords);
            Assert.Contains("lblpwdvalid2: Erro de Conexão\n", unreachable);
            Assert.DoesNotContain("Unhandled Error", unreachable);
            unreachable = Settings(new[] { "click btncheckupd" });
            Assert.Contains("Label lblpwdvalid: Erro de Conexão\n", unreachable);
            Assert.DoesNotContain("Unhandled Error", unreachable);
        }

        [Fact]
        public void NewerVersionIsDownloaded()
        {
            Publish("version=1.2.0");
            string output = Settings(new[] { "click btncheckupd" }, "click btndownload", "OK");
            Assert.Contains("Label lblupdate: Deve Atualizar a Gadget.\n          Label lblupdate2: Existem atualizações.\n          Button btndownload: Atualizar\n", output);
            Assert.Contains("Navigate _blank: https://www.gadget-downloads.example/gadget/SidebarGadget.gadget\n", output);
            Assert.EndsWith("The gadget closed.\n", output);
        }

        [Fact]
        public void SameOrOlderVersionIsUpToDate()
        {
            // Publish overwrites the same file each pass, and both an equal and an older version
            // count as current.
            foreach (string version in new[] { "1.1.0", "1.0.10" })
            {
                Publish("version=" + version);
                string output = Settings(new[] { "click btncheckupd" });
                Assert.Contains("Label lblupdate: Gadget Atualizada.\n          Label lblupdate2: Não existem atualizações.\n          TextBlock", output);
            }
        }
    }
}
