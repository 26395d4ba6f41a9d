// Stand-in for the Google Play Games plugin (GooglePlayGames): how a sign-in may prompt the player.
namespace GooglePlayGames.BasicApi
{
    public enum SignInInteractivity
    {
        CanPromptAlways
    }
}
