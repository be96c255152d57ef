/*
 * Simple models for import results. CompanyImportResult carries a required success flag and an
 * optional message, while UserAuthorizationWithId turns its JSON Policies string into PoliciesList
 * each time that property is read.
 */
using Newtonsoft.Json;
namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services.Models;

public class CompanyImportResult
{
    public string? Message {get;set;}

    public required bool Success {get;init;}
}

public class UserAuthorizationWithId
{
    public string Id {get;set;}

    public string User_Id {get;set;} = string.Empty;

    public string Policies {get;set;} = string.Empty;

    public string[] PoliciesList => JsonConvert.DeserializeObject<string[]>(Policies);
}
