// Stand-in for Windows.Security.Credentials (the phone's password vault, in memory for the life of the
// process) and Windows.Security.Cryptography.Core (HMAC computed by System.Security.Cryptography).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;
using Windows.Storage.Streams;

namespace Windows.Security.Credentials
{
    public sealed class PasswordCredential
    {
        public PasswordCredential(string resource, string userName, string password)
        {
            Resource = resource;
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// Read-only here, where the platform class lets all three properties be set.
        /// </summary>
        public string Resource { get; }
        public string UserName { get; }
        public string Password { get; }
    }

    public sealed class PasswordVault
    {
        private static readonly List<PasswordCredential> Stored = new List<PasswordCredential>();

        /// <summary>Replaces a credential of the same resource and user.</summary>
        public void Add(PasswordCredential credential)
        {
            lock (Stored)
            {
                Stored.RemoveAll(c => c.Resource == credential.Resource && c.UserName == credential.UserName);
                Stored.Add(credential);
            }
        }

        /// <summary>Throws when nothing matches.</summary>
        public PasswordCredential Retrieve(string resource, string userName)
        {
            // Throws a plain Exception here, where the platform's vault throws a COMException with
            // the same message.
            lock (Stored)
                return Stored.Find(c => c.Resource == resource && c.UserName == userName)
                       ?? throw new Exception("Element not found.");
        }

        public void Remove(PasswordCredential credential)
        {
            lock (Stored)
                Stored.RemoveAll(c => c.Resource == credential.Resource && c.UserName == credential.UserName);
        }
    }
}

namespace Windows.Security.Cryptography
{
    /// <summary>Named by a using only.</summary>
    public static class CryptographicBuffer { }
}

namespace Windows.Security.Cryptography.Core
{
    public sealed class CryptographicKey
    {
        internal CryptographicKey(byte[] material) { Material = material; }
        internal byte[] Material { get; }
    }

    /// <summary>Only HMAC_SHA256, the one algorithm the app opens.</summary>
    public sealed class MacAlgorithmProvider
    {
        public static MacAlgorithmProvider OpenAlgorithm(string algorithm) => algorithm == "HMAC_SHA256"
            ? new MacAlgorithmProvider()
            : throw new ArgumentException("Unsupported algorithm: " + algorithm);

        public CryptographicKey CreateKey(IBuffer keyMaterial) => new CryptographicKey(keyMaterial.ToArray());
    }

    public static class CryptographicEngine
    {
        public static IBuffer Sign(CryptographicKey key, IBuffer data) => HMACSHA256.HashData(key.Material, data.ToArray()).AsBuffer();
    }
}
