using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.CodeGeneration.Modules
{
    /// <summary>
    /// The code generation of one kind of record: the key its configuration is stored under, the
    /// name its code is made from and whether a code is taken already.
    /// </summary>
    public class CodeGenerationModule
    {
        public static readonly List<CodeGenerationModule> Modules = new List<CodeGenerationModule>
        {
            new CodeGenerationModule(typeof(Customer), "Customer", e => ((Customer)e).Name, (c, id) => c.Customer.Any(x => x.Id == id)),
            new CodeGenerationModule(typeof(Vendor), "Vendor", e => ((Vendor)e).Name, (c, id) => c.Vendor.Any(x => x.Id == id)),
            new CodeGenerationModule(typeof(Name), "Name", e => ((Name)e).FullName, (c, id) => c.Name.Any(x => x.Id == id)),
            new CodeGenerationModule(typeof(Employee), "Employee", e => ((Employee)e).Name, (c, id) => c.Employee.Any(x => x.Id == id)),
            new CodeGenerationModule(typeof(Salesperson), "Salesperson", e => ((Salesperson)e).Name, (c, id) => c.Salesperson.Any(x => x.Id == id))
        };

        public CodeGenerationModule(Type entityType, string key, Func<object, string> getName, Func<CompanyDbContext, string, bool> exists)
        {
            EntityType = entityType;
            Key = key;
            GetName = getName;
            Exists = exists;
        }

        public Type EntityType { get; }
        public string Key { get; }
        public Func<object, string> GetName { get; }
        public Func<CompanyDbContext, string, bool> Exists { get; }

        /// <summary>
        /// The module of the given record type, or null when codes are not generated for it.
        /// </summary>
        public static CodeGenerationModule For(Type entityType)
        {
            return Modules.FirstOrDefault(m => m.EntityType.IsAssignableFrom(entityType));
        }
    }
}
