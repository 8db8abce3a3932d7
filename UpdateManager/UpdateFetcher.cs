/*
 * Checks a web location for a newer release of a program and, if one is found, shows an
 * UpdateFoundWindow describing it. SetInformation records the location, program name and current
 * version and drops any cached Fetcher. FetchUpdates then builds a Fetcher from those values when
 * needed and starts an asynchronous download unless one is already running. The completion handler
 * parses the text and passes it to SuccessfulUpdate, which compares versions. Download and parse
 * failures end quietly.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;

namespace UpdateManager
{
    public static class UpdateFetcher
    {
        private struct Update
        {
            public Version Ver;
            public Uri DownloadUri;
            public string Changes;
        }

        private static string _updateLoc = "";
        private static string _programName = "";
        /// <summary>
        /// Minimum line count: prefix, version and download URI; any further lines form the change
        /// list.
        /// </summary>
        private const int _numLines = 3; //lines in file format
        private static Fetcher _fetcher;
        private static Version _ver;

        private delegate void SuccessfulUpdateFetchDelegate(Update u);

        /// <summary>
        /// Copies its settings at construction, so changes made through SetInformation reach only a
        /// fetcher created afterwards.
        /// </summary>
        private class Fetcher
        {
            private string _updateLocation;
            private int _fmtMinLines;
            private string _fmtPrefix;
            private Version _ver;
            private SuccessfulUpdateFetchDelegate _success;
            /// <summary>
            /// True while a download is pending, so FetchUpdates does not start a second one on
            /// this fetcher.
            /// </summary>
            internal bool Working { get; set; }

            internal Fetcher(string updateLocation, int fmtMinLines, string fmtPrefix, Version ver, SuccessfulUpdateFetchDelegate success)
            {
                _updateLocation = updateLocation;
                _fmtMinLines = fmtMinLines;
                _fmtPrefix = fmtPrefix;
                _ver = ver;
                _success = success;
                Working = false;
            }

            internal void Fetch()
            {
                Working = true;
                WebClient client = new WebClient();
                // For example, program "App" at version 1.2.0 sends "App/1.2.0".
                client.Headers.Add("user-agent", _fmtPrefix + "/" + _ver);
                client.DownloadStringCompleted += DownloadCompleted;
                client.DownloadStringAsync(new Uri(_updateLocation));
            }

            private void DownloadCompleted(object sender, DownloadStringCompletedEventArgs e)
            {
                // Result may be read only when the download succeeded, so failed downloads skip
                // straight to cleanup.
                if (e.Error == null)
                {
                    try
                    {
                        Update u = ParseUpdate(e.Result);
                        _success(u);
                    }
                    catch
                    {
                        //silently ignore invalid updates as not to harass the user.
                    }
                }
                // Each download has its own client, released once it has finished or failed.
                ((WebClient)sender).Dispose();
                Working = false;
            }

            private Update ParseUpdate(string fileText)
            {
                // Accepts Windows, old Mac and Unix line endings, and keeps blank lines as empty
                // parts.
                var parts = fileText.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

                if (parts.Length < _fmtMinLines || parts[0] != _fmtPrefix) throw new Exception("Invalid Format");

                return new Update
                {
                    Ver = Version.Parse(parts[1]),
                    DownloadUri = new Uri(parts[2]),
                    Changes = String.Join(Environment.NewLine, parts.Skip(_fmtMinLines))
                };
            }
        }

        private static Fetcher GetFetcherInstance()
        {
            if (_fetcher == null) _fetcher = new Fetcher(_updateLoc, _numLines, _programName, _ver, SuccessfulUpdate);
            return _fetcher;
        }

        public static void SetInformation(string updateLocation, string programName, Version ver)
        {
            _updateLoc = updateLocation;
            _programName = programName;
            _ver = ver;
            // Makes the next FetchUpdates build a fetcher with these values.
            _fetcher = null;
        }

        public static void FetchUpdates()
        {
            Fetcher f = GetFetcherInstance();

            if(!f.Working)
                f.Fetch();
        }

        private static void SuccessfulUpdate(Update u)
        {
            // Only a strictly newer version opens the window: a local 1.2 against a remote 1.2
            // returns here.
            if (_ver >= u.Ver)
                return;

            UpdateFoundWindow ufw = new UpdateFoundWindow();
            ufw.Program = _programName;
            ufw.OldVer = _ver.ToString();
            ufw.NewVer = u.Ver.ToString();
            ufw.Changes = u.Changes;
            ufw.DownloadUri = u.DownloadUri.ToString();
            ufw.Show();
        }
    }
}
