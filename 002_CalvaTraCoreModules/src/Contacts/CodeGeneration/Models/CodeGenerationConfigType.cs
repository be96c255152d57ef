using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Contacts.CodeGeneration.Models
{
    /// <summary>
    /// How a code is made from a name. Each digit of Format is the number of characters taken from
    /// the word at its position, e.g. "321" takes three from the first word, two from the second and
    /// one from the third. Pad fills a code that comes out shorter than the digits add up to with
    /// the characters left over in the words.
    /// </summary>
    public class CodeGenerationConfigType
    {
        public bool Pad { get; set; }
        public string Format { get; set; }
        public List<string> SplitOn { get; set; } = new List<string>();
        public string IgnoreAfter { get; set; }
        public List<string> IgnoreWords { get; set; } = new List<string>();
        public List<string> RemoveCharacters { get; set; } = new List<string>();
    }
}
