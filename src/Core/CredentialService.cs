/*
 * Saves and reads back a user name and password in the Windows PasswordVault. Each entry is keyed
 * by the app display name from AppInfoProvider, used as the vault resource. Reads swallow any
 * failure and return null instead.
 */
using System;
using System.Threading.Tasks;
using Windows.Security.Credentials;

namespace SmartAccessKey.Core
{
    public class CredentialService
    {
        readonly AppInfoProvider appInfoProvider;

        public CredentialService( AppInfoProvider appInfoProvider )
        {
            if ( appInfoProvider == null ) throw new ArgumentNullException( "appInfoProvider", "[NullGuard] appInfoProvider is null." );
            this.appInfoProvider = appInfoProvider;
        }

        public async Task SaveCredential( string userName, string password )
        {
            if ( userName == null ) throw new ArgumentNullException( "userName", "[NullGuard] userName is null." );
            if ( password == null ) throw new ArgumentNullException( "password", "[NullGuard] password is null." );

            var vault = new PasswordVault();
            // The resource must match the one GetCredential looks up, so both methods read it from
            // the same provider.
            var resource = await appInfoProvider.GetDisplayNameAsync();
            var credential = new PasswordCredential( resource, userName, password );
            vault.Add( credential );
        }

        public async Task<Tuple<string, string>> GetCredential( string userName )
        {
            if ( userName == null ) throw new ArgumentNullException( "userName", "[NullGuard] userName is null." );

            Tuple<string, string> credential = null;
            var vault = new PasswordVault();

            // Any failure leaves credential null instead of throwing, including the display-name
            // lookup or a missing vault entry.
            try
            {
                var resource = await appInfoProvider.GetDisplayNameAsync();
                if ( vault.Retrieve( resource, userName ) is PasswordCredential passwordCredential )
                {
                    // Item1 is the requested user name and Item2 is the stored password.
                    credential = new Tuple<string, string>( userName, passwordCredential.Password );
                }
            }
            catch ( Exception )
            {
                // ignored
            }

            return credential;
        }
    }
}
