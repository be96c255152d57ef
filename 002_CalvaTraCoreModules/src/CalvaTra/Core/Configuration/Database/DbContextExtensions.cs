/*
 * Lists which properties of a tracked entity differ from a baseline, with old and new values. For
 * an added entity the baseline is a freshly constructed instance of its type; otherwise it is the
 * original values EF Core tracks, reported where IsModified is set.
 */
namespace CalvaTra.Core.Configuration.Database;

using System.Data;
using API.Lib.Database;
using Microsoft.EntityFrameworkCore;

public static class DbContextExtensions {
    public static EntityChangedFields ChangedFields(this DbContext dbContext, object data) {
        var entityChangedFields = new EntityChangedFields();
        var trackingInformation = dbContext.Entry(data); 

        // detect all changes compared to database
        trackingInformation.DetectChanges();

        // handle insert
        if (trackingInformation.State == EntityState.Added)
        {
            var oldModel = data.GetType();
            // Needs a public parameterless constructor; its default property values act as the old
            // values of an insert, and each tracked property must exist as a CLR property.
            var objectInstance = Activator.CreateInstance(oldModel);
            foreach (var prop in trackingInformation.CurrentValues.Properties)
            {
                var propertyEntry = trackingInformation.Property(prop.Name);
                var originalValue = oldModel.GetProperty(prop.Name)!.GetValue(objectInstance);
                // ReferenceEquals, not Equals: only the same object, or both null, counts as
                // unchanged.
                if (!ReferenceEquals(propertyEntry.CurrentValue, originalValue))
                    entityChangedFields.Add(prop.Name, originalValue, propertyEntry.CurrentValue);
            }
        }
        // handle update
        else
        {
            foreach (var prop in trackingInformation.CurrentValues.Properties)
            {
                var propertyEntry = trackingInformation.Property(prop.Name);

                if (propertyEntry.IsModified)
                    entityChangedFields.Add(prop.Name, propertyEntry.OriginalValue, propertyEntry.CurrentValue);
            }
        }

        return entityChangedFields;
    }
}
