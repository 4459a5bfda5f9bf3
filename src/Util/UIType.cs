/*
 * Two window kinds, Normal and PopUp, in namespace Util.
 */
namespace Util
{
    public enum UIType
    {
        Normal,
        PopUp
    }
}
