using System;

namespace CfeInbox
{
    /// <summary>Decides whether the version offered in the settings is one to update to.</summary>
    internal class UpdateChecker
    {
        public bool VerifyVersion(Version targetVersion, Version currentVersion, bool onlyNewer)
        {
            return onlyNewer ? targetVersion > currentVersion : targetVersion != currentVersion;
        }
    }
}
