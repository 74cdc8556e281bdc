/*
 * Links a follower id to a followed id, with an authorized flag, a date and related clients.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class Follower
    {
        [JsonProperty(PropertyName = "idFollower")]
        public string idFollower { get; set; }
        [JsonProperty(PropertyName = "idToFollow")]
        public string idToFollow { get; set; }
        /// <summary>
        /// These have no JsonProperty and bind by their own names.
        /// </summary>
        public bool authorized { get; set; }
        public DateTime fecha { get; set; }
        public List<Cliente> Cliente { get; set; }

    }
}
