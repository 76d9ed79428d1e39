// Stand-in for the Crownwood DotNetMagic UI library (no registry serves it): the members the
// widgets call, written from those callers.
namespace Crownwood.DotNetMagic.Common
{
    /// <summary>
    /// Look of menus and command bars.
    /// </summary>
    public enum VisualStyle
    {
        IDE,
        Plain,
        Office2003
    }
}
