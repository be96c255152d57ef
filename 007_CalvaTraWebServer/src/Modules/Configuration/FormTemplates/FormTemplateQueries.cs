/*
 * GraphQL queries that read form templates from the company database, each through a short-lived
 * context. They return a name-sorted list with an optional table filter, a single template by id,
 * and an admin check of whether a name is unused.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using HotChocolate;
using HotChocolate.Types;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.WebServer.Lib.GraphQL;
using HotChocolate.AspNetCore.Authorization;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.WebServer.Modules.Configuration.FormTemplates
{
    [ExtendObjectType(Name = "Query")]
    public class FormTemplateQueries
    {

        public async Task<IEnumerable<FormTemplate>> FormTemplates([Service] ICompanyDbContextFactory factory, List<ValidTables>? validTables)
        {
            await using var context = factory.CreateDbContext();
            // All templates are loaded and sorted by lower-cased name, so the order ignores case;
            // the table filter then runs in memory.
            var templates = await context.FormTemplates.AsNoTracking().OrderBy(f => f.Name.ToLower()).ToListAsync();

            // A template is kept when it shares at least one table with the filter: tables [A, B]
            // match a filter of [B]. A null filter returns every template; an empty list returns
            // none.
            return (validTables != null) ? templates.Where(f => f.ValidTables.Intersect(validTables).Any()) : templates;
        }


        public async Task<FormTemplate> FormTemplate(string id,
            [Service] ICompanyDbContextFactory factory)
        {
            await using var context = factory.CreateDbContext();

            var template = await context.FormTemplates.FindAsync(id);

            if (template == null)
            {
                throw new ArgumentException($"Template ID '{id}' not found");
            }

            return template;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> FormTemplateValidateName(string name,
            [Service] ICompanyDbContextFactory factory)
        {
            await using var context = factory.CreateDbContext();
            var template = await context.FormTemplates.FirstOrDefaultAsync(t => t.Name == name);

            // The result is true when no template has exactly this name, meaning the name is free.
            return new Result(template is null);
        }

    }
}
