/*
 * Admin-only GraphQL mutations that create, copy, delete and edit form templates in the company
 * database. Each call opens its own context from the injected factory and disposes it on return.
 * Add and update share MapInputToTemplate, which copies the input onto the entity and names any
 * unnamed schema fields. Duplicate copies an existing row under a fresh id and a new name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Runtime.InteropServices;
using HotChocolate;
using HotChocolate.Types;
using HotChocolate.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.WebServer.Lib.GraphQL;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.WebServer.Modules.Configuration.FormTemplates.Inputs;

namespace CalvaTra.WebServer.Modules.Configuration.FormTemplates
{
    [ExtendObjectType(Name = "Mutation")]
    public class FormTemplateMutations
    {
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<FormTemplate> FormTemplateAdd(FormTemplateInput input,
            [Service] ICompanyDbContextFactory factory)
        {
            await using var context = factory.CreateDbContext();

            // Id and Added are set here rather than in the mapping, so updates keep the original
            // id and creation time. DateTime.Now is local server time.
            var templateToAdd = new FormTemplate()
            {
                Id = Guid.NewGuid().ToString(),
                Added = DateTime.Now
            };

            MapInputToTemplate(input, templateToAdd);

            context.Add(templateToAdd);
            await context.SaveChangesAsync();
            return templateToAdd;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<FormTemplate> FormTemplateDuplicate(string templateId, string name, [Service] ICompanyDbContextFactory factory)
        {
            await using var context = factory.CreateDbContext();

            // AsNoTracking leaves the loaded row unattached, so once its Id is replaced, AddAsync
            // inserts it as a new template instead of altering the original.
            var template = await context.FormTemplates.AsNoTracking().FirstOrDefaultAsync(t => t.Id == templateId);
            template.Id = Guid.NewGuid().ToString();
            template.Added = DateTime.Now;
            template.Updated = DateTime.Now;
            template.Name = name;

            await context.AddAsync(template);
            await context.SaveChangesAsync();

            return template;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> FormTemplateRemove(string id,
            [Service] ICompanyDbContextFactory factory)
        {
            await using var context = factory.CreateDbContext();
            // Remove from our database
            var template = await context.FormTemplates.FirstOrDefaultAsync(t => t.Id == id);

            // Remove only marks the tracked entity for deletion; the row is deleted by
            // SaveChangesAsync.
            context.Remove(template);

            await context.SaveChangesAsync();

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<FormTemplate> FormTemplateUpdate(FormTemplateInput input,
            [Service] ICompanyDbContextFactory factory)
        {
            await using var context = factory.CreateDbContext();
            // FindAsync returns a tracked entity, so SaveChangesAsync detects and writes the
            // changes made by the mapping without an Update call.
            var existingTemplate = await context.FormTemplates.FindAsync(input.Id);
            if (existingTemplate == null)
            {
                throw new ArgumentException($"A template with id: {input.Id} does not exist.");
            }

            MapInputToTemplate(input, existingTemplate);

            await context.SaveChangesAsync();

            return existingTemplate;
        }


        #region private methods

        private static void MapInputToTemplate(FormTemplateInput input, FormTemplate template)
        {
            // Need to explicitly assign random uuid for unassigned field names 
            foreach (var i in input.Schema)
            {
                // The input's own FieldDefinition objects are modified, so the generated names are
                // the ones stored and returned. A field that already has a name keeps it.
                if (string.IsNullOrEmpty(i.Name))
                {
                    i.Name = Guid.NewGuid().ToString();
                }
            }

            template.Name = input.Name;
            template.Notes = input.Notes;
            // The template receives the input's list instance itself, not a copy.
            template.Schema = input.Schema;
            template.ValidTables = input.ValidTables;
        }
        #endregion

    }
}
