// Stand-in for the sign-in service (UnityEngine.Social.localUser and UnityEngine.SocialPlatforms): not a real
// sign-in; Authenticate signs in the local user of this machine at once and always succeeds.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		internal sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public string userName { get { return authenticated ? Environment.UserName : string.Empty; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		internal static LocalUser s_user = new LocalUser();

		internal static void ResetUser()
		{
			s_user = new LocalUser();
		}

		public static ILocalUser localUser { get { return s_user; } }
	}
}
