/*
 * Response listing skills, each with a key, name and expiration. The constructor starts with an
 * empty list, so a new result is never null-listed.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class GetSkillsResult : APIResponse {
        [JsonInclude]
        public List<Skill> Skills;

        public class Skill {
            public PrimaryKey Key { get; set; }
            public string Name { get; set; }
            public DateTime Expiration { get; set; }
        }

        [JsonConstructor]
        public GetSkillsResult() 
            : base() {
            Skills = new List<Skill>();
        }
    }
}
