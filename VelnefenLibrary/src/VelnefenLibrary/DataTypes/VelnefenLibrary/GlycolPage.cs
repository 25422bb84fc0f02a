/*
 * GlycolPage adds nothing of its own; both constructors forward unchanged to glycol_pagetyp.
 */
using VelnefenLibrary.DataTypes.PageTypeDefinition;

namespace VelnefenLibrary.DataTypes.VelnefenLibrary
{
    public class GlycolPage:glycol_pagetyp
    {
        public GlycolPage() : base() { }

        public GlycolPage(byte[] data) : base(data) { }

    }
}
