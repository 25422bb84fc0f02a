/*
 * Builds a page of the base page type, taking its page type id from the first byte of the given
 * data.
 */
using BaseLibrary;

namespace VelnefenLibrary
{
    public class NoPage : PageTypeDefinition.no_pagetyp
    {
        public NoPage() : base() { }
        public NoPage(byte[] data) : base(data)
        {
            // With null data, PageTypeId keeps whatever the base constructor assigned.
            if (null != data)
            {
                this.PageTypeId = data[0];
            }
        }
    }
}
