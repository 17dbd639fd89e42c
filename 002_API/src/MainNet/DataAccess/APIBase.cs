/*
 * Base types for API calls. A request names its endpoint path, timeout, target server and server
 * group, and declares the response type it expects. The typed APIRequest<T> keeps its response in
 * the base Result slot. Every member here is JsonIgnore, so only fields declared in subclasses
 * reach the serialized payload.
 */
using System;
using System.Text.Json.Serialization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace TORSARIA {
    public abstract class APIRequestBase {
        [JsonIgnore]
        public abstract Type ResultType { get; }

        [JsonIgnore]
        public virtual string APIUri => null;

        [JsonIgnore]
        public virtual TimeSpan? RequestTimeout { get; set; }

        [JsonIgnore]
        public virtual APIServer Server { get; set; }

        [JsonIgnore]
        public virtual APIServerGroup ServerGroup => APIServerGroup.Primary;

        [JsonIgnore]
        //--- this is only valid during a callback
        public APIResponse Result { get; set; }
    }

    public abstract class APIRequest<T> : APIRequestBase where T : APIResponse, new() {
        [JsonIgnore]
        public T Result {
            get { return base.Result as T; }
            set { base.Result = value; }
        }

        [JsonIgnore]
        public T NewResult { get { return Result = new T(); } }

        [JsonIgnore]
        public override Type ResultType => typeof(T);
    }

    public class APIResponse {
        [JsonIgnore]
        public System.Net.HttpStatusCode StatusCode { get; set; }

        [JsonIgnore]
        public virtual APIServer Server { get; set; }
    }
}
