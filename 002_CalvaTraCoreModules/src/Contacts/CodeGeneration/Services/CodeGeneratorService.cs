using System;
using System.Linq;
using System.Text;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Models;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Modules;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using JsonSerializerSettings = CalvaTra.Core.Configuration.JsonSerializerSettings;

namespace CalvaTra.Core.Modules.Contacts.CodeGeneration.Services
{
    /// <summary>
    /// Makes the code of a new customer, vendor, name, employee or salesperson from its name, with
    /// the configuration stored for that kind of record (module "system_config", namespace
    /// "code_generation", keyed by the record kind).
    /// </summary>
    public class CodeGeneratorService
    {
        public const string Module = "system_config";
        public const string Namespace = "code_generation";

        private readonly ICompanyDbContextFactory dbFactory;

        public CodeGeneratorService(ICompanyDbContextFactory dbFactory)
        {
            this.dbFactory = dbFactory;
        }

        /// <summary>
        /// An upper-case code for the record, made unique among the codes of its kind by a number
        /// added to it. A name written "Last, First" is a person's and uses the individual format;
        /// a kind without a company format always does. Empty when code generation is switched off
        /// or not configured for the kind, or the name gives no characters, so the record's own
        /// validation reports the missing code.
        /// </summary>
        public string GetCode(object entity)
        {
            var module = CodeGenerationModule.For(entity.GetType());
            if (module == null)
                throw new ArgumentException($"Codes are not generated for '{entity.GetType().Name}'");

            using var context = dbFactory.CreateDbContext();
            var configuration = context.Configurations.AsNoTracking()
                .FirstOrDefault(c => c.Module == Module && c.Namespace == Namespace && c.Id == string.Empty && c.Key == module.Key);
            if (configuration == null)
                return string.Empty;

            var config = JsonConvert.DeserializeObject<CodeGenerationConfig>(configuration.Value, JsonSerializerSettings.Settings);
            if (config == null || config.Disabled)
                return string.Empty;

            var name = module.GetName(entity) ?? string.Empty;
            var type = name.Contains(',') || string.IsNullOrEmpty(config.Company?.Format) ? config.Individual : config.Company;
            var code = MakeCode(name, type);
            if (code.Length == 0)
                return code;

            var unique = code;
            for (var number = 1; module.Exists(context, unique); number++)
            {
                unique = code + number;
            }

            return unique;
        }

        private static string MakeCode(string name, CodeGenerationConfigType type)
        {
            if (type?.Format == null)
                return string.Empty;

            var text = name;
            if (!string.IsNullOrEmpty(type.IgnoreAfter))
            {
                var end = text.IndexOf(type.IgnoreAfter, StringComparison.Ordinal);
                if (end >= 0)
                    text = text.Substring(0, end);
            }

            foreach (var character in type.RemoveCharacters.Where(c => !string.IsNullOrEmpty(c)))
            {
                text = text.Replace(character, string.Empty);
            }

            var words = text.Split(type.SplitOn.ToArray(), StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(w => !type.IgnoreWords.Contains(w, StringComparer.OrdinalIgnoreCase))
                .ToList();
            var counts = type.Format.Where(char.IsDigit).Select(c => c - '0').ToList();

            var code = new StringBuilder();
            var used = new int[words.Count];
            for (var i = 0; i < counts.Count && i < words.Count; i++)
            {
                used[i] = Math.Min(counts[i], words[i].Length);
                code.Append(words[i], 0, used[i]);
            }

            // A short word leaves the code short of the format's length; padding takes the
            // characters the words have left, in order.
            var length = counts.Sum();
            for (var i = 0; type.Pad && i < words.Count && code.Length < length; i++)
            {
                code.Append(words[i], used[i], Math.Min(length - code.Length, words[i].Length - used[i]));
            }

            return code.ToString().ToUpperInvariant();
        }
    }
}
