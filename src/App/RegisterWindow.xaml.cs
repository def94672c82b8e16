namespace App {
    using System.Windows.Controls;


    /// <summary>
    /// RegisterWindow
    /// </summary>
    public partial class RegisterWindow : System.Windows.Window {
        
        public RegisterWindow() {
            this.InitializeComponent();
        }
        
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
        }
        
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            this.RefreshLicenseState();
        }
        
        private void RefreshLicenseState() {
            StatusText.Visibility = System.Windows.Visibility.Hidden;
            ZoomLevel state = License.GetState();
            if (state != ZoomLevel.Zoom25) {
                if (state == ZoomLevel.Zoom20) {
                    TitleLabel.Content = "ObdaTia - Home Edition [Registered]";
                }
                else {
                    if (state == ZoomLevel.Zoom28) {
                        TitleLabel.Content = "ObdaTia - Advanced Edition [Registered]";
                    }
                    else {
                        if (state == ZoomLevel.Zoom30) {
                            TitleLabel.Content = "ObdaTia - Professional Edition [Registered]";
                        }
                        else {
                            if (state == ZoomLevel.Zoom32) {
                                TitleLabel.Content = "ObdaTia - Professional-Plus Edition [Registered]";
                            }
                        }
                    }
                }
                MessageText.Text = "You are using a registered subscription.\n\nYou can purchase another subscription from our secure online store.";
                ContinueButton.Visibility = System.Windows.Visibility.Visible;
                RegisterButton.Visibility = System.Windows.Visibility.Collapsed;
                ActivateButton.Visibility = System.Windows.Visibility.Visible;
                TrialButton.Visibility = System.Windows.Visibility.Collapsed;
                BuyButton.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            string activationKey = License.GetActivationCode();
            System.Collections.Generic.Dictionary<string, string> statuses = KeyValueStore.Load("41d7151d472340c5b0cf9463f1731816");
            string status = null;
            if ((statuses != null) 
                        && ((activationKey != null) 
                        && statuses.ContainsKey(activationKey))) {
                status = statuses[activationKey];
            }
            if ((status != null) 
                        && status.Equals("2")) {
                TitleLabel.Content = "ObdaTia";
                MessageText.Text = "Your existing subscription is in use on two computers. If you want to use this software on more than two computers, please purchase a new subscription from our secure online store.";
            }
            else {
                if ((status != null) 
                            && status.Equals("3")) {
                    TitleLabel.Content = "ObdaTia [Subscription Expired]";
                    MessageText.Text = "Your subscription has expired. You can purchase a new subscription from our secure online store.";
                }
                else {
                    if (License.IsTrialExpired()) {
                        TitleLabel.Content = "ObdaTia [Trial Expired]";
                        MessageText.Text = string.Format("Your {0} day trial period is over. You can now purchase a subscription from our secure online store.", 90);
                    }
                    else {
                        TitleLabel.Content = "ObdaTia [Trial]";
                        MessageText.Text = "Since you are using a trial version, the exported photos will have watermarks pasted on them.\n\nIf You\'d like to remove the trial limit, purchase a subscription from our secure online store.";
                    }
                }
            }
            ContinueButton.Visibility = System.Windows.Visibility.Collapsed;
            RegisterButton.Visibility = System.Windows.Visibility.Visible;
            ActivateButton.Visibility = System.Windows.Visibility.Collapsed;
            TrialButton.Visibility = System.Windows.Visibility.Visible;
            BuyButton.Visibility = System.Windows.Visibility.Visible;
        }
        
        private void registerApp(object sender, System.Windows.RoutedEventArgs e) {
            string code = this.ActivationCodeBox.Text;
            code = CodeFormatter.Normalize(code);
            System.Collections.Generic.Dictionary<string, object> details = License.DecodeActivationCode(code);
            if (details != null) {
                string activationCode = ((string)(details["006ab4e7c45642fcb4fdd88fcbe91235"]));
                string status = License.CheckActivation(activationCode);
                if (("0".Equals(status) == false) 
                            && ("4".Equals(status) == false)) {
                    if ("2".Equals(status)) {
                        this.StatusText.Text = "This activation code is already in use on two computers.";
                    }
                    else {
                        if ("3".Equals(status)) {
                            this.StatusText.Text = "This activation code is no longer valid because your subscription has expired. Please buy a new subscription from our website.";
                        }
                        else {
                            this.StatusText.Text = "The activation code that you have entered is invalid.";
                        }
                    }
                    this.StatusText.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    this.StatusText.Visibility = System.Windows.Visibility.Visible;
                    return;
                }
                License.SaveActivation(activationCode);
                this.RefreshLicenseState();
                this.ActivationCodeBox.Text = "";
                this.StatusText.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                this.StatusText.Visibility = System.Windows.Visibility.Visible;
                ZoomLevel edition = ((ZoomLevel)(details["d9aec41499cc499aabd72e3b9afbbb61"]));
                if (edition == ZoomLevel.Zoom20) {
                    this.StatusText.Text = "Congratulations, you have successfully activated ObdaTia [Home Edition].";
                    return;
                }
                if (edition == ZoomLevel.Zoom28) {
                    this.StatusText.Text = "Congratulations, you have successfully activated ObdaTia [Advanced Edition].";
                    return;
                }
                if (edition == ZoomLevel.Zoom30) {
                    this.StatusText.Text = "Congratulations, you have successfully activated ObdaTia [Professional Edition].";
                    return;
                }
                if (edition == ZoomLevel.Zoom32) {
                    this.StatusText.Text = "Congratulations, you have successfully activated ObdaTia [Professional-Plus Edition].";
                    return;
                }
            }
            else {
                this.StatusText.Text = "The activation code that you have entered is invalid.";
                this.StatusText.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                this.StatusText.Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        private void trial(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
        
        private void continueUsingLicensed(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
        
        private void goToWebStore(object sender, System.Windows.RoutedEventArgs e) {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://store.example/buy-designer-windows.html?source=windowsap" +
                    "p&utm_source=winapp&utm_medium=ez2winapp&utm_campaign=ez2winapp_purchasenow") { UseShellExecute = true });
        }
    }
}
