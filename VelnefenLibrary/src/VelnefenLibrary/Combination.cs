using System.Collections.Generic;
using System.Linq;

namespace VelnefenLibrary
{
    /// <summary>
    /// Which articles may stand together on one device. ArticleMatrix[a][b] is the number of
    /// articles b allowed beside article a (0: b excludes a); an article without a row or entry
    /// has no limit.
    /// </summary>
    public class Combination
    {
        public Dictionary<uint, Dictionary<uint, uint>> ArticleMatrix { get; } = new Dictionary<uint, Dictionary<uint, uint>>();

        public string LastErrorMessage { get; private set; } = "";

        /// <summary>True if article may be added beside the given base article numbers.</summary>
        public bool CanAdd(uint article, List<uint> baseNumbers)
        {
            LastErrorMessage = "";
            int present = baseNumbers?.Count(n => n == article) ?? 0;
            foreach (uint number in baseNumbers ?? new List<uint>())
            {
                if (ArticleMatrix.TryGetValue(number, out var row) && row.TryGetValue(article, out uint max) && present >= max)
                {
                    LastErrorMessage = $"Article {article} is not allowed beside article {number} (max. {max})";
                    return false;
                }
            }
            return true;
        }

        /// <summary>True if none of the base article numbers excludes the article.</summary>
        public bool NoArticleInThatCategorySelected(uint article, List<uint> baseNumbers)
        {
            if (!ArticleMatrix.TryGetValue(article, out var row))
                return true;
            return !(baseNumbers ?? new List<uint>()).Any(n => n != article && row.TryGetValue(n, out uint max) && 0 == max);
        }
    }
}
