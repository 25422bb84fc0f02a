/*
 * Test article with no defined content. The constructor fixes the type to Dummy, and Hints returns
 * a one-entry list with the description, or with the exception text if reading it throws.
 */
using System.Collections.Generic;
namespace VelnefenLibrary.DataTypes.Articles
{
   /// <summary>
   /// Für Test und Dummy, ohne definierten Inhalt
   /// </summary>
   public class ArticleDummy : global::PageTypeDefinition.Article
   {
      public ArticleDummy(uint number, string description): base(number, EnumArticleType.Dummy, description)
      {
      }

      public override List<string> Hints()
      {
         List<string> result = new List<string>();
         try
         {
            result.Add(Description);
         }
         catch (System.Exception ex)
         {
            result.Add(ex.ToString());
         }
         return result;
      }
   }

}
