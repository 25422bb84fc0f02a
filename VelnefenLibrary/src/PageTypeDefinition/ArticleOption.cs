/*
 * Base type for option articles. It marks the article as an option and keeps a category that stays
 * invalid until a subclass or caller sets it. Its hints are the description followed by the
 * category name. ArticleLabel and ArticleVariant set their category after calling this
 * constructor. ArticleFluid also changes the article type and overrides Hints without the category
 * line.
 */
using System;
using System.Collections.Generic;
using VelnefenLibrary;
using VelnefenLibrary.Recording;
using BRIBEVIO.Helper;
using static VelnefenLibrary.DebugOut;
using static VelnefenLibrary.DebugOut.EnumSubject;

namespace PageTypeDefinition
{
    [Serializable]
    public class ArticleOption : Article {
        public bool IsExclusive = true;
        private EnumCategoryOption m_Category = EnumCategoryOption.invalid;
        public EnumCategoryOption Category {
            get {
                return this.m_Category;
            }
            set {
                this.m_Category = value;
            }
        }

        public ArticleOption() {
            this.ArticleOption_Constructor();
        }
        /// <summary>
        /// Subclasses that need another article type overwrite it after base() runs, as
        /// ArticleFluid does with Fluid.
        /// </summary>
        internal void ArticleOption_Constructor() {
            ArticleType = EnumArticleType.Option;

        }

        /// <summary>
        /// invalid is 0, the enum's default value, which matches the backing field's start value.
        /// </summary>
        public enum EnumCategoryOption : int { invalid, Medium, Variant, AddOn1, Certification, Verification, Information, Installation }

        public override List<string> Hints() {
            List<string> retVal = new List<string>();
            // If reading Description throws, the exception text becomes the only hint instead of
            // the description and category.
            try {
                retVal.Add(this.Description);
                switch(this.Category) {
                    case EnumCategoryOption.AddOn1: {
                            retVal.Add("AddOn1");
                        }
                        break;
                    case EnumCategoryOption.Verification: {
                            retVal.Add("Verification");
                        }
                        break;
                    case EnumCategoryOption.Certification: {
                            retVal.Add("Certification");
                        }
                        break;
                    case EnumCategoryOption.Medium: {
                            retVal.Add("Medium");
                        }
                        break;
                    case EnumCategoryOption.Variant: {
                            retVal.Add("Variant");
                        }
                        break;
                    case EnumCategoryOption.Information: {
                            retVal.Add("Information");
                        }
                        break;
                    case EnumCategoryOption.Installation: {
                            retVal.Add("Installation");
                        }
                        break;
                    // Catches invalid and any integer cast to the enum outside the named members,
                    // both reported as "Invalid".
                    default: {
                            retVal.Add("Invalid");
                        }
                        break;
                }
            }
            catch(Exception ex) {
                retVal.Add(ex.ToString());
            }

            return retVal;
        }
    }
}
