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
            lock (Stored)
                return Stored.Find(c => c.Resource == resource && c.UserName == userName)
                       ?? throw new Exception("Element not found.");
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
        internal CryptographicKey(Func<byte[], byte[]> sign) { Sign = sign; }
        internal Func<byte[], byte[]> Sign { get; }
    }

    public sealed class MacAlgorithmProvider
    {
        private readonly Func<byte[], byte[], byte[]> mac;

        private MacAlgorithmProvider(Func<byte[], byte[], byte[]> mac) { this.mac = mac; }

        public static MacAlgorithmProvider OpenAlgorithm(string algorithm) => algorithm switch
        {
            "HMAC_SHA256" => new MacAlgorithmProvider(HMACSHA256.HashData),
            _ => throw new ArgumentException("Unsupported algorithm: " + algorithm)
        };

        public CryptographicKey CreateKey(IBuffer keyMaterial)
        {
            var key = keyMaterial.ToArray();
            return new CryptographicKey(data => mac(key, data));
        }
    }

    public static class CryptographicEngine
    {
        public static IBuffer Sign(CryptographicKey key, IBuffer data) => key.Sign(data.ToArray()).AsBuffer();
    }
}
