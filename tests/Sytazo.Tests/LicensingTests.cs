/*
 * Checks the activation state reported for a client whose info is a plain SWAuthClientBase; on the
 * test machine every flag is expected false.
 */
using SWCoreSharp.SWAuthorization.SWAuthClients;
using Sytazo.Platform;
using Xunit;

namespace Sytazo.Tests
{
    public class LicensingTests
    {
        private class Client : AuthorizationClient
        {
            /// <summary>
            /// The only override supplies the client info.
            /// </summary>
            protected override SWAuthClientBase CreateClientInfo() => new SWAuthClientBase();
        }

        [Fact]
        public void ActivationStateOfAClientOnThisMachine_IsNotActivated_NotPermanent_NotTrial()
        {
            var state = AuthorizationService.GetActivationState(new Client());

            Assert.False(state.IsOemActivated);
            Assert.False(state.IsActivated);
            Assert.False(state.IsPermanent);
            Assert.False(state.IsTrial);
        }
    }
}
