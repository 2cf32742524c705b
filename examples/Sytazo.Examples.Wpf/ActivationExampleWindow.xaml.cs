/*
 * Installs a subclass of AuthorizationClient as AuthorizationService's current client and shows
 * the activation result, with its error code, in a text block. The serial code goes from the
 * dialog into the client's field before Activate is called. OnActivating then copies it into the
 * activating arguments.
 */
using System;
using System.Windows;
using SWCoreSharp.SWAuthorization.SWAuthClients;
using Sytazo.Platform;

namespace Sytazo.Examples.Wpf
{
    /// <summary>
    /// Sytazo.Platform: an AuthorizationClient as CurrentClient, its state through ActivationBinding, and the
    /// serial typed in ActivationWindow handed to Activate (the licence stand-in refuses it).
    /// </summary>
    public partial class ActivationExampleWindow : Window
    {
        private class ExampleClient : AuthorizationClient
        {
            public string SerialCode;
            public Action<ActivatedArgs> Done;

            protected override SWAuthClientBase CreateClientInfo() => new SWAuthClientBase();

            protected override void OnActivating(ActivatingArgs e)
            {
                // Replaces whatever serial the arguments carried with the one taken from the
                // dialog, then lets the base handling continue.
                e.SerialCode = SerialCode;
                base.OnActivating(e);
            }

            protected override void OnActivated(ActivatedArgs e) => Done?.Invoke(e);
        }

        private readonly ExampleClient _client = new ExampleClient();

        public ActivationExampleWindow()
        {
            InitializeComponent();
            _client.Done = e => ResultText.Text = e.Result + " " + e.ErrorCode;
            AuthorizationService.CurrentClient = _client;
            AuthorizationService.UpdateActivationState();
        }

        private void Activate_Click(object sender, RoutedEventArgs e)
        {
            var window = new ActivationWindow { Owner = this };
            window.ShowDialog();
            // Read after ShowDialog returns, whatever the dialog result; FindName looks the box up
            // by its XAML name, and an empty or blank code skips activation.
            _client.SerialCode = ((SerialTextBox)window.FindName("SerialTextBox")).SerialCode;
            if (!string.IsNullOrWhiteSpace(_client.SerialCode))
                AuthorizationService.Activate();
        }
    }
}
