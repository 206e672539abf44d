/// <summary>The social network a command bridge works with.</summary>
public enum SocialProvider {
	VKontakte
}
