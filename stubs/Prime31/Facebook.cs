// Stand-in for the Prime31 Facebook plug-in: the enums and content class FacebookStub takes, and the
// FacebookAndroid base FacebookWrapper derives from. The sign-in itself is the game's FacebookStub.
namespace Prime31
{
    public enum FacebookSessionLoginBehavior
    {
        SSO_WITH_FALLBACK,
        SSO_ONLY,
        SUPPRESS_SSO
    }

    public enum FacebookSessionDefaultAudience
    {
        NONE,
        ONLY_ME,
        FRIENDS,
        EVERYONE
    }

    public class FacebookGameRequestContent
    {
    }

    public class FacebookAndroid
    {
        public static FacebookSessionLoginBehavior sessionLoginBehavior { get; private set; }

        public static void setSessionLoginBehavior(FacebookSessionLoginBehavior loginBehavior)
        {
            sessionLoginBehavior = loginBehavior;
        }
    }
}
