/*
 * Receives Jira issue payloads over HTTP and forwards them to JiraService. PUT marks the job
 * unassigned, DELETE marks it deleted, and POST creates or updates it. Each action needs a company
 * in the session, passes the apiKey header through for validation and flattens the payload into a
 * TaskInput. It returns 200 with the save result when the result is valid and 400 otherwise.
 */
using CalvaTra.API.Modules.Jobs.Models;
using CalvaTra.API.Tasks;
using CalvaTra.Core.Configuration.Session;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Integrations.Tasks.Jira;

[Route("[controller]")]
[ApiController]
public class JiraController : ControllerBase
{

    private readonly IABCSession session;
    private readonly JiraService service;

    public JiraController(JiraService service, IABCSession session)
    {
        this.service = service;
        this.session = session;
    }

    [HttpPut]
    public async Task<ActionResult> OnPut([FromBody] JiraRootObject data, [FromHeader] string apiKey)
    {
        // The company check runs before the API key is validated, and it throws instead of
        // returning a 400 result.
        if (session.CompanyId == null)
            throw new ArgumentException("No valid company ID in session.");

        // An invalid key or an unknown job comes back as an exception from the service, not
        // through the 400 branch below.
        var result = await service.OnTaskUnassigned(apiKey, NewTaskInput(data));
        if (result.IsValid)
            return new OkObjectResult(result);

        return new BadRequestObjectResult(result);
    }

    [HttpDelete]
    public async Task<ActionResult> OnDelete([FromBody] JiraRootObject data, [FromHeader] string apiKey)
    {
        if (session.CompanyId == null)
            throw new ArgumentException("No valid company ID in sesson.");

        var result = await service.OnTaskDelete(apiKey, NewTaskInput(data));
        if (result.IsValid)
            return new OkObjectResult(result);

        return new BadRequestObjectResult(result);
    }

    [HttpPost]
    public async Task<ActionResult> OnPost([FromBody] JiraRootObject data, [FromHeader] string apiKey)
    {
        if (session.CompanyId == null)
            throw new ArgumentException("No valid company ID in session.");

        var result = await service.OnTaskChange(apiKey, NewTaskInput(data));
        if (result.IsValid)
            return new OkObjectResult(result);

        return new BadRequestObjectResult(result);
    }

    /// <summary>
    /// Reads the nested payload directly, so a null Issue, Fields, Status, Reporter, custom field
    /// or Links throws here. Reporter email and agent link may be null and pass through.
    /// </summary>
    private TaskInput NewTaskInput(JiraRootObject data)
    {
        return new TaskInput
        {
            Key = data.Issue.Key,
            Summary = data.Issue.Fields.Summary,
            Status = data.Issue.Fields.Status.Name,
            ReporterName = data.Issue.Fields.Reporter.DisplayName,
            ReporterEmail = data.Issue.Fields.Reporter.EmailAddress,
            AgentUrl = data.Issue.Fields.CustomField10010.Links.Agent
        };
    }
}
