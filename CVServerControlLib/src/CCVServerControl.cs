using System.Runtime.InteropServices;

namespace CVServerControlLib
{
    /// <summary>
    /// Coclass interface: it carries the Guid of the default interface, and "new CCVServerControl()"
    /// creates the CCVServerControlClass named by CoClass.
    /// </summary>
    [ComImport]
    [Guid("1FE368EE-72AC-46D7-9630-04A495708334")]
    [CoClass(typeof(CCVServerControlClass))]
    public interface CCVServerControl : ICVServerControl2, _ICVServerEvents_Event
    {
    }
}
