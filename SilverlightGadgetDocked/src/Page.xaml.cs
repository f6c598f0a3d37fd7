/*
 * Shows a docked gadget that turns six string settings into three lines of text: days since the
 * "data" date, an amount saved and a count of cigarettes not smoked. The settings live in two
 * stores, the gadget's Settings and Silverlight isolated storage, and the "chpt" flag decides
 * which way they are copied. On load, values are read from isolated storage into the gadget
 * settings and the figures are computed. On focus, either changed gadget settings are written back
 * to storage or the figures are read and computed again. While docked, the control keeps the
 * gadget's size equal to its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using SilverlightGadgetUtilities;

namespace SilverlightGadgetDocked
{
    public partial class Page : UserControl {
        private SilverlightGadgetEvents evHelper;

        /// <summary>
        /// Once the page is registered for scripting, this attribute lets page JavaScript read and
        /// set visibility through this property.
        /// </summary>
        [ScriptableMember]
        public bool IsVisible {
            get { return (Visibility == Visibility.Visible); }
            set {
                // Silverlight has only Visible and Collapsed, so false collapses the control and
                // frees its layout space.
                if (value == true) Visibility = Visibility.Visible;
                else Visibility = Visibility.Collapsed;
            }
        } // IsVisible

        /// <summary>
        /// These are application-scoped isolated storage settings that hold values as objects, so
        /// later reads use "as string" and get null for any non-string value.
        /// </summary>
        System.IO.IsolatedStorage.IsolatedStorageSettings appSettings = System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings;

        public Page() {
            InitializeComponent();

            // The Dock handler and the size checks below both depend on this helper's events.
            evHelper = new SilverlightGadgetUtilities.SilverlightGadgetEvents("SilverlightGadgetEventsD");
            evHelper.VisibilityChanged += new EventHandler(evHelper_VisibilityChanged);
            evHelper.SettingsClosed += new EventHandler<SettingsClosingEventArgs>(evHelper_SettingsClosed);
            evHelper.SettingsClosing += new EventHandler<SettingsClosingEventArgs>(evHelper_SettingsClosing);
            evHelper.ShowSettings += new EventHandler(evHelper_ShowSettings);

            evHelper.Dock += new EventHandler(evHelper_Dock);

            // The initial size is pushed only when docked; otherwise the gadget's size is left
            // alone until a Dock event.
            if (SilverlightGadget.Docked) {
                SilverlightGadget.SetGadgetSize(Width, Height);
            }

            // This exposes the instance to page script under the name "dockedGadget" so that the
            // scriptable IsVisible can be reached.
            HtmlPage.RegisterScriptableObject("dockedGadget", this);

        }

        void evHelper_Dock(object sender, EventArgs e) {
            SilverlightGadget.SetGadgetSize(Width, Height);
        }

        public void evHelper_ShowSettings(object sender, EventArgs e) {
        }

        void evHelper_SettingsClosing(object sender, SettingsClosingEventArgs e) {
        }

        void evHelper_SettingsClosed(object sender, SettingsClosingEventArgs e) {
        }

        void evHelper_VisibilityChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Resizing follows the control only while docked, so an undocked gadget keeps its own
        /// size.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (SilverlightGadget.Docked) {
                SilverlightGadget.SetGadgetSize(e.NewSize.Width, e.NewSize.Height);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            SilverlightGadget.Flyout();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
                // Reading a key that is absent from isolated storage throws, as does parsing bad
                // text. Any such failure, and a zero "kovo" divisor, falls into the catch below.
                try
                {
                    SilverlightGadget.Settings["cena"] = appSettings["cena"] as string;
                    SilverlightGadget.Settings["kovo"] = appSettings["kovo"] as string;
                    SilverlightGadget.Settings["time"] = appSettings["time"] as string;
                    SilverlightGadget.Settings["data"] = appSettings["data"] as string;
                    SilverlightGadget.Settings["pach"] = appSettings["pach"] as string;
                    SilverlightGadget.Settings["nech"] = appSettings["nech"] as string;
                    // The flag is reset so the next GotFocus reads from storage instead of
                    // overwriting it.
                    SilverlightGadget.Settings["chpt"] = "false";
                    if (SilverlightGadget.Settings["nech"] == null)
                    {
                        // Convert.ToInt32 of a null string returns 0, so a missing "nech" becomes
                        // "1".
                        SilverlightGadget.Settings["nech"] = Convert.ToString(Convert.ToInt32(SilverlightGadget.Settings["nech"]) + 1);
                    }
                    DateTime d = DateTime.Now.Date;
                    // The date string is parsed with the current culture, and only whole days are
                    // counted, since both sides use .Date.
                    DateTime d1 = Convert.ToDateTime(SilverlightGadget.Settings["data"] + " 0:00:00");
                    int result = (d.Date - d1.Date).Days;
                    textBlock4.Text = "Вы не курите " + result + " дней.";
                    Decimal price = Convert.ToDecimal(SilverlightGadget.Settings["cena"]);
                    int pachi = Convert.ToInt32(SilverlightGadget.Settings["pach"]);
                    // Saving is price per pack × packs per day × days, e.g. 50 × 2 × 10 = 1000,
                    // less the "nech" cigarettes smoked at price per pack / cigarettes a pack.
                    price = (price * pachi) * result;
                    // By precedence only the smoked part is divided. For example, nech 4, cena 50
                    // and kovo 20 give 4 × 50 / 20 = 10, so 1000 − 10 = 990. Integer values are
                    // promoted to decimal, so a "kovo" of 0 throws DivideByZeroException.
                    Decimal saved = price - Convert.ToInt32(SilverlightGadget.Settings["nech"]) * Convert.ToDecimal(SilverlightGadget.Settings["cena"]) / Convert.ToInt32(SilverlightGadget.Settings["kovo"]);
                    textBlock2.Text = "Вы сэкономили " + saved + " руб.";
                    int kolvo = Convert.ToInt32(SilverlightGadget.Settings["kovo"]);
                    // For example, 20 a pack × 2 packs × 10 days = 400, and 396 after subtracting
                    // nech 4.
                    kolvo = (kolvo * pachi) * result;
                    int nekuril = kolvo - Convert.ToInt32(SilverlightGadget.Settings["nech"]);
                    textBlock3.Text = "Вы не скурили " + nekuril + " сигарет.";
                }
                catch
                {
                    // The stored "nech" value is shown first when present, then the configuration
                    // message.
                    if (appSettings.Contains("nech"))
                    {
                        MessageBox.Show(appSettings["nech"] as string);
                    }
                    MessageBox.Show("Эта ошибка могла произойти при первом запуске программы или при повреждении файла конфигураций. Для решения этой проблемы, пожалуйста, настройте гаджет.\r\n                Для того чтобы открылось меню настроек гаджета, нажмите на изображение гаечного ключа в правой части окна гаджета.", "Неправильная конфигурация!", MessageBoxButton.OK);
                }
            
        }

        /// <summary>
        /// Runs on every focus. When "chpt" is "true", it copies the gadget settings into isolated
        /// storage. Otherwise it reloads from storage and recomputes the same figures as
        /// UserControl_Loaded.
        /// </summary>
        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            if (SilverlightGadget.Settings["chpt"] == "true")
            {
                try
                {
                    appSettings["cena"] = SilverlightGadget.Settings["cena"];
                    appSettings["kovo"] = SilverlightGadget.Settings["kovo"];
                    appSettings["time"] = SilverlightGadget.Settings["time"];
                    appSettings["data"] = SilverlightGadget.Settings["data"];
                    appSettings["pach"] = SilverlightGadget.Settings["pach"];
                    appSettings["nech"] = SilverlightGadget.Settings["nech"];
                    // Clearing the flag makes the copy happen once per change. Later focus events
                    // then take the reload branch.
                    SilverlightGadget.Settings["chpt"] = "false";
                }
                catch
                {
                    // If any indexer assignment above throws, this path adds each key with Add
                    // instead and then clears the flag.
                    appSettings.Add("cena", SilverlightGadget.Settings["cena"]);
                    appSettings.Add("kovo", SilverlightGadget.Settings["kovo"]);
                    appSettings.Add("time", SilverlightGadget.Settings["time"]);
                    appSettings.Add("data", SilverlightGadget.Settings["data"]);
                    appSettings.Add("pach", SilverlightGadget.Settings["pach"]);
                    appSettings.Add("nech", SilverlightGadget.Settings["nech"]);
                    SilverlightGadget.Settings["chpt"] = "false";
                }
            }
            else
            {
                    try
                {
                    SilverlightGadget.Settings["cena"] = appSettings["cena"] as string;
                    SilverlightGadget.Settings["kovo"] = appSettings["kovo"] as string;
                    SilverlightGadget.Settings["time"] = appSettings["time"] as string;
                    SilverlightGadget.Settings["data"] = appSettings["data"] as string;
                    SilverlightGadget.Settings["pach"] = appSettings["pach"] as string;
                    SilverlightGadget.Settings["nech"] = appSettings["nech"] as string;
                    SilverlightGadget.Settings["chpt"] = "false";
                    // This calculation repeats the one in UserControl_Loaded, so changes to the
                    // formula must be made in both places.
                    DateTime d = DateTime.Now.Date;
                    DateTime d1 = Convert.ToDateTime(SilverlightGadget.Settings["data"] + " 0:00:00");
                    int result = (d.Date - d1.Date).Days;
                    textBlock4.Text = "Вы не курите " + result + " дней.";
                    Decimal price = Convert.ToDecimal(SilverlightGadget.Settings["cena"]);
                    int pachi = Convert.ToInt32(SilverlightGadget.Settings["pach"]);
                    price = (price * pachi) * result;
                    Decimal saved = price - Convert.ToInt32(SilverlightGadget.Settings["nech"]) * Convert.ToDecimal(SilverlightGadget.Settings["cena"]) / Convert.ToInt32(SilverlightGadget.Settings["kovo"]);
                    textBlock2.Text = "Вы сэкономили " + saved + " руб.";
                    int kolvo = Convert.ToInt32(SilverlightGadget.Settings["kovo"]);
                    kolvo = (kolvo * pachi) * result;
                    int nekuril = kolvo - Convert.ToInt32(SilverlightGadget.Settings["nech"]);
                    textBlock3.Text = "Вы не скурили " + nekuril + " сигарет.";
                }
                    catch 
                    { SilverlightGadget.Settings["chpt"] = "false"; }
            }
        }

        /// <summary>
        /// The text blocks are not recomputed here. They refresh on the next focus event taken with
        /// "chpt" not "true".
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Every click reads "nech" from the gadget settings, adds one and stores the result in
            // both isolated storage and the gadget settings.
            appSettings["nech"] = Convert.ToString(Convert.ToInt32(SilverlightGadget.Settings["nech"]) + 1);
            // Reading the value back from storage leaves both stores holding the same string.
            SilverlightGadget.Settings["nech"] = appSettings["nech"] as string;
        }
    }
}
