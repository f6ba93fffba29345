/*
 * Holds attestation and assertion option strings per user in the process-wide default memory
 * cache, keyed by user name plus a fixed suffix, so the two kinds never collide. Getters return
 * null when no entry exists.
 */
using System;
using System.Runtime.Caching;

namespace BelreVex.Cfe.Core
{
	public static class ChallengeCache
	{
		private static ObjectCache _challengeCache = MemoryCache.Default;

		public static string GetAttestationOptions(string userName)
		{
			string key = userName + "_attestationOptions";
			if (_challengeCache.Contains(key))
			{
				return (string)_challengeCache.Get(key);
			}
			return null;
		}

		public static void SetAttestationOptions(string userName, string options)
		{
			// Absolute expiry: each entry lives 60 seconds, and setting again replaces the entry
			// and restarts that window.
			_challengeCache.Set(userName + "_attestationOptions", options, DateTime.Now.AddSeconds(60.0));
		}

		public static string GetAssertionOptions(string userName)
		{
			string key = userName + "_assertionOptions";
			if (_challengeCache.Contains(key))
			{
				return (string)_challengeCache.Get(key);
			}
			return null;
		}

		public static void SetAssertionOptions(string userName, string options)
		{
			_challengeCache.Set(userName + "_assertionOptions", options, DateTime.Now.AddSeconds(60.0));
		}
	}
}
