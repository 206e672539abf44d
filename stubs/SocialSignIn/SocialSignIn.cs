// Stand-in for the social network's sign-in service (SocialProvider.VKontakte), which is not rebuilt: no network is
// reached. Signing in answers with the profile of the user named by the environment variable SOCIAL_USER, as text in
// the form the game's parser reads ("uid|photo|first last", entries split by '^'); with none set, nobody signs in
// and the answer is empty.
using System;

public static class SocialSignIn
{
	public static string SignIn(string appId)
	{
		return Environment.GetEnvironmentVariable("SOCIAL_USER") ?? "";
	}
}
