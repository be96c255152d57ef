/*
 * Checks that a user-defined expression validator saved for Employee.Name is run by
 * EmployeeValidationService. A constructed HttpContext with a CompanyId cookie is placed in the
 * accessor so the scoped services work on the test company.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.Core.Modules.Contacts.Employees.Validation;
using CalvaTra.DataModels.Contacts;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Validation;

[Collection("app")]
public class UserDefinedValidatorTests(AppFixture app)
{
    [Fact]
    public async Task StoredExpressionIsEvaluatedWhenAnEmployeeIsValidated()
    {
        var company = await app.CompanyIdAsync();
        using var scope = app.Services.CreateScope();
        var context = new DefaultHttpContext();
        context.Request.Headers.Cookie = $"CompanyId={company}";
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        // A unique name means the saved rule refuses only this test's employee.
        var marker = $"Temp{Guid.NewGuid():N}";

        // ValidationExpression passes unless Name equals the marker, and MessageExpression builds
        // No followed by the name.
        await scope.ServiceProvider.GetRequiredService<ValidationInformationService>().SaveValidatorInformationAsync(new ValidatorInformationInput
        {
            ValidatorId = "expression",
            Entity = "Employee",
            Field = "Name",
            Config = $$"""{ "ValidationExpression": "employee.Name != \"{{marker}}\"", "MessageExpression": "\"No \" + employee.Name" }"""
        });
        var validation = scope.ServiceProvider.GetRequiredService<EmployeeValidationService>();
        var refused = await validation.Validate(new Employee { Id = "E1", Name = marker }, new EmployeeValidationContext());
        var accepted = await validation.Validate(new Employee { Id = "E1", Name = "Someone" }, new EmployeeValidationContext());

        Assert.Contains(refused, n => n.Message == $"No {marker}");
        // A valid name must produce no message starting with No.
        Assert.DoesNotContain(accepted, n => n.Message.StartsWith("No "));
    }
}
