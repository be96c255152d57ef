/*
 * Tests the vendor validators run directly, not through the API, for one field at a time. Each row
 * sets a single string property on a new vendor by reflection and validates it as new. The test
 * then compares the one notice for that field, if any, with the expected message and suggested
 * value.
 */
using CalvaTra.API.Validation;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Contacts.Vendors.Validation;
using CalvaTra.DataModels.Contacts;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Contacts;

/// <summary>
/// The vendor validators as the vendors service runs them for a company.
/// </summary>
[Collection("app")]
public class VendorValidationTests(AppFixture app)
{
    /// <summary>
    /// A null message means the field gets no notice. A null suggestion means none is offered, as
    /// for "12-345", which is refused with no suggested form.
    /// </summary>
    [Theory]
    [InlineData("Fax", "5551234", "Are you sure this is a valid fax number?", "555-1234")]
    [InlineData("Fax", "555-1234", null, null)]
    [InlineData("FedId", "123456789", "Invalid EIN", "12-3456789")]
    [InlineData("FedId", "12-345", "Invalid EIN", null)]
    [InlineData("FedId", "12-3456789", null, null)]
    [InlineData("FicaId", "123 45 6789", "SSN must have 9 digits", "123-45-6789")]
    [InlineData("FicaId", "123-45-6789", null, null)]
    public async Task VendorNumbersAreCheckedWithASuggestedForm(string field, string value, string message, string suggested)
    {
        var company = await app.CompanyIdAsync();
        using var scope = app.Services.CreateScope();
        // The company goes onto the scope's session before the validation service is taken from
        // the same scope.
        scope.ServiceProvider.GetRequiredService<IABCConfigurableSession>().CompanyId = company;
        var vendor = new Vendor { Id = "V1", Name = "Lumber Co" };
        // The field name must name a string property of Vendor, or GetProperty returns null and
        // the ! lets SetValue throw.
        typeof(Vendor).GetProperty(field)!.SetValue(vendor, value);

        var result = await scope.ServiceProvider.GetRequiredService<VendorValidationService>()
            .Validate(vendor, new VendorValidationContext { State = EntityState.New });

        // SingleOrDefault allows at most one notice for the field and yields null when there is
        // none.
        var notice = result.GetFlattenedResults().SingleOrDefault(n => n.FieldId == field);
        Assert.Equal(message, notice?.Message);
        // Takes the first suggestion's only field value. For example, "5551234" gives "555-1234".
        Assert.Equal(suggested, notice?.Suggestions.SingleOrDefault()?.FieldValues.Single().Value);
    }
}
