// Stand-in for the maker's enum of social networks, which can't be had.
namespace Common.Enums
{
    public enum SocialNetworks
    {
        Twitter,
        FaceBook
    }
}
