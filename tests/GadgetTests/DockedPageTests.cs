using System;
using System.Linq;
using Xunit;

namespace GadgetTests
{
    public class DockedPageTests : Gadget
    {
        /// <summary>
        /// The expected totals, 400 cigarettes and 1000 руб. over 10 days, match 400 × 2.5 = 1000.
        /// </summary>
        static readonly string[] Configure =
        {
            "set cena 50", "set kovo 20", "set pach 2", "set data " + DateTime.Now.AddDays(-10).ToString("yyyy-MM-dd"),
            "set nech 0", "set chpt true", "focus", "focus"
        };

        [Fact]
        public void FirstStartAsksToConfigure()
        {
            Assert.Contains("MessageBox Неправильная конфигурация!", Run());
        }

        [Fact]
        public void ConfiguredCounterShowsTotalsAndKeepsThem()
        {
            string configured = Run(Configure);
            string restarted = Run();
            foreach (string output in new[] { configured, restarted })
            {
                Assert.Contains("Вы не курите 10 дней.", output);
                Assert.Contains("Вы сэкономили 1000 руб.", output);
                Assert.Contains("Вы не скурили 400 сигарет.", output);
            }
            Assert.DoesNotContain("MessageBox", restarted);
        }

        [Fact]
        public void EachSmokedCigaretteCounts()
        {
            Run(Configure);
            Run("click button1", "click button1", "click button1");
            // screens[1] is the start screen and screens[2] the one after focus; both must show
            // the earlier clicks, 397 × 2.5 = 992.5.
            string[] screens = Run("focus").Split('[');
            foreach (string screen in new[] { screens[1], screens[2] })
            {
                Assert.Contains("Вы сэкономили 992.5 руб.", screen);
                Assert.Contains("Вы не скурили 397 сигарет.", screen);
            }
        }

        [Fact]
        public void GotFocusTakesAFractionalPrice()
        {
            string output = Run(Configure.Concat(new[] { "set cena 49.90", "set chpt true", "focus", "focus" }).ToArray());
            Assert.Contains("Вы сэкономили 998.00 руб.", output);
        }

        [Fact]
        public void FlyoutAndDocking()
        {
            // One screen per handled input: [1] start, [2] click, [3] size, [4] undock, [5] dock;
            // a collapsed page prints nothing, so the undocked screen ends at its header.
            string[] screens = Run("click button2", "size 200 100", "undock", "dock").Split('[');
            Assert.StartsWith("docked 130x150, flyout shown]", screens[2]);
            Assert.StartsWith("docked 200x100, flyout shown]", screens[3]);
            Assert.Equal("undocked 200x100, flyout shown]\n", screens[4]);
            Assert.StartsWith("docked 130x150, flyout shown]\nPage", screens[5]);
        }

        [Fact]
        public void HandlerErrorIsReportedThroughTheApp()
        {
            // The stub's HtmlWindow.Eval prints the script after "Eval: ", so this reads the error
            // report meant for the browser.
            Assert.Contains("Eval: throw new Error(\"Unhandled Error in Silverlight 2 Application The input string '' was not in a correct format.",
                Run("click button1"));
        }
    }
}
