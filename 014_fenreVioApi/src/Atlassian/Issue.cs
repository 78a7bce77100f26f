/*
 * Builds a feedback issue from the caller's arguments and posts it through the injected API. The
 * nested classes mirror the JSON the service takes: Issue wraps IssueFields under "fields", which
 * names the project and issue type by id and the component by name. The reply class carries the id
 * and key of the created issue.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// A service desk issue, as its API takes it: the fields wrapped in a "fields" object.
    /// </summary>
    public class Issue
    {
        /// <summary>
        /// The JsonProperty names give the lower-case keys the service expects, whatever the C#
        /// property names are.
        /// </summary>
        [JsonProperty("fields")]
        public IssueFields Fields { get; set; }

        /// <summary>
        /// Files a feedback issue in the service's project, under the component named projectName.
        /// </summary>
        public static Task<CreateIssueResponse> SendFeedback(IAtlassianApiService api, string projectName, string summary, string description,
                                                             string issueTypeId, List<string> labels, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The project id always comes from the injected service, while projectName only picks
            // the component, so one service instance files every issue into the same project.
            var issue = new Issue
            {
                Fields = new IssueFields
                {
                    Project = new IdField { Id = api.ProjectId },
                    Components = new List<NameField> { new NameField { Name = projectName } },
                    Summary = summary,
                    Description = description,
                    IssueType = new IdField { Id = issueTypeId },
                    Labels = labels ?? new List<string>()
                }
            };
            // The Refit task is returned without awaiting, so request and HTTP failures surface
            // only when the caller awaits it.
            return api.Service.CreateIssue(issue, cancellationToken);
        }

        public class IssueFields
        {
            [JsonProperty("project")]
            public IdField Project { get; set; }

            [JsonProperty("components")]
            public List<NameField> Components { get; set; }

            [JsonProperty("summary")]
            public string Summary { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            /// <summary>
            /// The key is the single word "issuetype", not split like the property name.
            /// </summary>
            [JsonProperty("issuetype")]
            public IdField IssueType { get; set; }

            [JsonProperty("labels")]
            public List<string> Labels { get; set; }
        }

        /// <summary>
        /// Project and issue type are referenced by id, while components use NameField and are
        /// matched by name.
        /// </summary>
        public class IdField
        {
            [JsonProperty("id")]
            public string Id { get; set; }
        }

        public class NameField
        {
            [JsonProperty("name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Only the new issue's id and key are read from the reply; any other fields in it are
        /// dropped.
        /// </summary>
        public class CreateIssueResponse
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("key")]
            public string Key { get; set; }
        }
    }
}
