/*
 * Wraps a list so that it serializes as an object with its elements under "@Items".
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Braberex.Transfer
{
    // https://stackoverflow.com/questions/4769101/serializing-delphi-interface-type-variable-to-json-with-c-sharp
    public class DelphiList<T>
    {
        [JsonProperty("@Items")]
        public List<T> Items { get; set; } = new List<T>();
    }
}
