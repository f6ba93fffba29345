// Stand-in for Kellerman Software's NetSFtpLibrary (KellermanSoftware.NetSFtpLibrary.SFTP): only the
// members this suite calls, written from its callers; the work is handed on to SSH.NET's SftpClient.
using System;
using System.IO;
using Renci.SshNet;

namespace KellermanSoftware.NetSFtpLibrary
{
    /// <summary>
    /// An SFTP session: connect with HostAddress, Port, UserName and Password, then work with
    /// folders and upload files relative to CurrentDirectory.
    /// </summary>
    public class SFTP : IDisposable
    {
        private SftpClient _client;

        /// <summary>The two arguments are the component's licence user and key; not checked here.</summary>
        public SFTP(string licenseUser, string licenseKey)
        {
            Port = 22;
        }

        public string HostAddress { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>When false, uploading over an existing remote file fails.</summary>
        public bool OverwriteFiles { get; set; }

        public string CurrentDirectory
        {
            get { return Client.WorkingDirectory; }
            set { Client.ChangeDirectory(value); }
        }

        private SftpClient Client
        {
            get
            {
                if (_client == null || !_client.IsConnected)
                    throw new InvalidOperationException("SFTP: not connected.");
                return _client;
            }
        }

        public void Connect()
        {
            _client = new SftpClient(HostAddress, Port, UserName, Password);
            _client.Connect();
        }

        public void Disconnect()
        {
            if (_client != null)
            {
                _client.Disconnect();
                _client.Dispose();
                _client = null;
            }
        }

        public bool DirectoryExists(string path)
        {
            return Client.Exists(path) && Client.GetAttributes(path).IsDirectory;
        }

        public void CreateDirectory(string path)
        {
            Client.CreateDirectory(path);
        }

        public void DeleteDirectory(string path)
        {
            Client.DeleteDirectory(path);
        }

        /// <summary>Uploads the local file as remoteFileName in the current directory.</summary>
        public void UploadFile(string localFilePath, string remoteFileName)
        {
            using (Stream input = File.OpenRead(localFilePath))
                Client.UploadFile(input, remoteFileName, OverwriteFiles);
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
