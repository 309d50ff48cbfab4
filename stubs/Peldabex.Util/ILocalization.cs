// Stand-in for the maker's utility library: the localization interface that LanguageHelper
// implements. Nothing calls through it, so it declares no members.
namespace Peldabex.Util
{
    public interface ILocalization
    {
    }
}
