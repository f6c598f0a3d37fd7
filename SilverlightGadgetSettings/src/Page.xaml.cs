/*
 * Runs the gadget's settings page: a main panel whose actions require a stored login, an update
 * check against a web service, and a change-password panel. Each service call follows one pattern:
 * build a SOAP client with a 10-second timeout, hook the channel's Faulted event and the call's
 * Completed event, start the async call and raise a busy indicator that the completion handler
 * lowers. The user, password and installed version are read from SilverlightGadget.Settings, and
 * the new password is written back there only after the service accepts it. Panels are switched by
 * collapsing LayoutRoot and showing the update or changepwd panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Browser;
using SilverlightGadgetUtilities;
using SilverlightGadgetUtilities.ws_gadget_new;

namespace SilverlightGadgetSettings
{
    public partial class Page : UserControl
    {
        SilverlightGadgetEvents evHelper;

        public Page()
        {
            InitializeComponent();
            evHelper = new SilverlightGadgetEvents("SilverlightGadgetEvents");
            evHelper.SettingsClosing += new EventHandler<SettingsClosingEventArgs>(evHelper_SettingsClosing);
            evHelper.SettingsClosed += new EventHandler<SettingsClosingEventArgs>(evHelper_SettingsClosed);

            // Inicializar parámetros de funcionamento
            SilverlightGadget.SetPageSize(this.Width, this.Height);

            // Mostrar menu principal de configurações
            this.LayoutRoot.Visibility = System.Windows.Visibility.Visible;

            // An empty USER means no login has been saved, so the change-password button is hidden
            // and a label explains why.
            txtuser.Text = SilverlightGadget.Settings["USER"];
            if (txtuser.Text == "")
            {
                // Cant't change password
                this.lblpwdvalid.Visibility = System.Windows.Visibility.Visible;
                this.lblpwdvalid.Content = "Deve fazer login para alterar definições";
                this.btnchangepwd.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Can change password
                this.lblpwdvalid.Visibility = System.Windows.Visibility.Collapsed;
                this.btnchangepwd.Visibility = System.Windows.Visibility.Visible;
            }
        }

        void evHelper_SettingsClosed(object sender, SettingsClosingEventArgs e)
        {
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SilverlightGadget.SetPageSize(e.NewSize.Width, e.NewSize.Height);
        }

        void evHelper_SettingsClosing(object sender, SettingsClosingEventArgs e)
        {
        }

        private void InnerChannel_Faulted(object sender, EventArgs e)
        {
            this.lblpwdvalid2.Visibility = System.Windows.Visibility.Visible;
            this.lblpwdvalid2.Content = "Erro de Conexão";
        }

        private void btndownload_Click(object sender, RoutedEventArgs e)
        {

            // Only OK continues; Cancel leaves the gadget open and does nothing.
            if (MessageBox.Show("A Gadget vai ser encerrada. Confirma que deseja atualizar?", "Aviso", MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
       {
                // The download opens in a new window before the gadget closes itself.
                HtmlPage.Window.Navigate(new Uri("https://www.gadget-downloads.example/gadget/SidebarGadget.gadget"), "_blank");
                SilverlightGadget.Close();
            }
        }

        private void btnchangepwd_Click(object sender, RoutedEventArgs e)
        {

            // This check repeats the constructor's test because txtuser can be edited after
            // construction.
            if (txtuser.Text == "")
            {
                this.lblpwdvalid.Visibility = System.Windows.Visibility.Visible;
                this.lblpwdvalid.Content = "Login obrigatório para alterar a password";

            }

            else
            {
                this.LayoutRoot.Visibility = System.Windows.Visibility.Collapsed;
                this.changepwd.Visibility = System.Windows.Visibility.Visible;
                // Stopping the storyboard resets it, so a later successful change can Begin it
                // again.
                this.animation.Stop();  // animação inicial
            }
        }


        private void btncheckupd_Click(object sender, RoutedEventArgs e)
        {
            // The update check needs a login, as the password change does.
            if (txtuser.Text == "")
            {
                this.lblpwdvalid.Visibility = System.Windows.Visibility.Visible;
                this.lblpwdvalid.Content = "Login obrigatório";
            }
            else
            {
                ws_sidebargadgetssl_newSoapClient serv = new ws_sidebargadgetssl_newSoapClient();
                // Calls that hang longer than 10 seconds time out rather than leaving the busy
                // indicator up.
                serv.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(10000);
                serv.InnerChannel.Faulted += new EventHandler(InnerChannel_Faulted);
                serv.versionCompleted += new EventHandler<versionCompletedEventArgs>(serv_versionCompleted);
                serv.versionAsync();
                // The busy indicator is lowered in serv_versionCompleted, whatever the outcome.
                this.Busyupdate.IsBusy = true;
            }
        }

        private void serv_versionCompleted(object sender, versionCompletedEventArgs e)
        {
            this.Busyupdate.IsBusy = false;
            // A transport error shows a connection message. Without an error, the update panel
            // opens only when VALOR is 1; for any other value, only the busy indicator is cleared.
            if (e.Error != null)
            {
                this.lblpwdvalid.Visibility = System.Windows.Visibility.Visible;
                this.lblpwdvalid.Content = "Erro de Conexão";
            }
            else if (e.OutPut.VALOR==1)
            {
                this.LayoutRoot.Visibility = System.Windows.Visibility.Collapsed;
                this.update.Visibility = System.Windows.Visibility.Visible;
                Version server = new Version(e.Result);
                Version local = new Version(SilverlightGadget.Settings["VERSION"]);
                txtinstver.Text = SilverlightGadget.Settings["VERSION"];
                txtrecver.Text = e.Result;
                // Version compares component by component, so server "1.10" beats local "1.9"
                // because 10 > 9, where a plain string comparison would rank "1.9" higher. Only a
                // strictly newer server version shows the download button.
                if (server > local)
                {
                    this.btndownload.Visibility = System.Windows.Visibility.Visible;
                    this.lblupdate.Content = "Deve Atualizar a Gadget.";
                    this.lblupdate2.Content = "Existem atualizações.";
                }
                else
                {
                    this.lblupdate.Foreground = new SolidColorBrush(Colors.Green);
                    this.lblupdate2.Foreground = new SolidColorBrush(Colors.Green);
                    this.lblupdate.Content = "Gadget Atualizada.";
                    this.lblupdate2.Content = "Não existem atualizações.";
                }
            }
        }

        private void txtpwdactual_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The password boxes unlock in order: typing the current password enables the first
            // new box, and typing there enables the second.
            this.txtpwdnova1.IsEnabled = true;
        }

        private void txtpwdnova1_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this.txtpwdnova2.IsEnabled = true;
        }

        private void btnconfirm_Click(object sender, RoutedEventArgs e)
        {
            // Check edited fields
            if ((txtpwdactual.Password != "") && (txtpwdnova1.Password != "") && (txtpwdnova2.Password != ""))
            {
                // Is actual password correct?
                if (txtpwdactual.Password == SilverlightGadget.Settings["PASS"])
                {
                    // New passwords inputs are the same?
                    if (txtpwdnova1.Password == txtpwdnova2.Password)
                    {
                        // OK, Change Password

                        LOGIN_STRUCTURE model = new LOGIN_STRUCTURE();
                        // The request carries the stored credentials as proof of identity. By this
                        // point PASS equals what the user typed as current; the new password
                        // travels separately in User.
                        model.USER = SilverlightGadget.Settings["USER"];
                        model.PASS = SilverlightGadget.Settings["PASS"];

                        User user = new User();
                        user.Password = txtpwdnova2.Password;

                        ws_sidebargadgetssl_newSoapClient serv = new ws_sidebargadgetssl_newSoapClient();
                        serv.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(10000);
                        serv.InnerChannel.Faulted += new EventHandler(InnerChannel_Faulted);
                        serv.change_userCompleted += new EventHandler<change_userCompletedEventArgs>(setpwd_change_userCompleted);
                        serv.change_userAsync(model, user);
                        this.Busychangepwd.IsBusy = true;
                    }
                    else
                    {
                        // New passwords don't match
                        this.lblpwdvalid2.Visibility = System.Windows.Visibility.Visible;
                        this.lblpwdvalid2.Content = "Nova password não coincide";
                    }
                }
                else
                {
                    // Wrong password
                    this.lblpwdvalid2.Visibility = System.Windows.Visibility.Visible;
                    this.lblpwdvalid2.Content = "Password atual errada";
                }
            }
            else
            {
                // Edited fields missing
                this.lblpwdvalid2.Visibility = System.Windows.Visibility.Visible;
                this.lblpwdvalid2.Content = "Campos por preencher";
            }
        }

        private void setpwd_change_userCompleted(object sender, change_userCompletedEventArgs e)
        {
            Busychangepwd.IsBusy = false;
            // A transport error is shown through the same handler as a channel fault, giving the
            // same connection message.
            if (e.Error != null)
            {
                InnerChannel_Faulted(sender, e);
            }
            else if (e.Result.VALOR == 1)
            {
                this.animation.Begin();
                // Once the change succeeds, the fields and the change button stop taking input,
                // which blocks a second submission with stale values.
                this.txtpwdactual.IsHitTestVisible = false;
                this.txtpwdnova1.IsHitTestVisible = false;
                this.txtpwdnova2.IsHitTestVisible = false;
                this.btnchangepwd.IsHitTestVisible = false;
                // The stored PASS changes only after the service reports VALOR 1, so a later
                // change is checked against the new password.
                SilverlightGadget.Settings["PASS"] = txtpwdnova2.Password;
            }
            else
            {
                this.lblpwdvalid2.Visibility = System.Windows.Visibility.Visible;
                // Any other result shows the service's own DESCRICAO text and leaves the stored
                // password unchanged.
                this.lblpwdvalid2.Content = e.Result.DESCRICAO;
            }
        }
    }
}
