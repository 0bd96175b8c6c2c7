using System;
using System.Collections.Generic;
using Galritra.Messages;

namespace Galritra
{
    /// <summary>
    /// The named pipes between the audio rack and the surfaces, and the server id each end of a
    /// pipe uses: a surface connects to the pipe named for it and takes that pipe's server id, and
    /// the rack serves each pipe under the same id, so its replies find the pipe.
    /// </summary>
    public static class SurfacePipes
    {
        /// <summary>The audio rack's server id.</summary>
        public const Message.eServerIDs AudioServer = Message.eServerIDs.ANALOGUE_DSP;

        /// <summary>Pipe name to the server id of the surface on that pipe.</summary>
        public static readonly Dictionary<string, Message.eServerIDs> Servers = new Dictionary<string, Message.eServerIDs>
        {
            { "centremastersurface", Message.eServerIDs.CENTRE_MASTER_SURFACE },
            { "centreslavesurface", Message.eServerIDs.CENTRE_SLAVE_SURFACE },
            { "leftmastersurface", Message.eServerIDs.LEFT_MASTER_SURFACE },
            { "leftslavesurface", Message.eServerIDs.LEFT_SLAVE_SURFACE },
            { "rightmastersurface", Message.eServerIDs.RIGHT_MASTER_SURFACE },
            { "rightslavesurface", Message.eServerIDs.RIGHT_SLAVE_SURFACE },
            { "remotesurface", Message.eServerIDs.REMOTE_SURFACE },
            { "testsurface", Message.eServerIDs.TEST_SURFACE },
            { "autosurface", Message.eServerIDs.AUTO_SURFACE },
            { "Sammastersurface", Message.eServerIDs.SAM_MASTER_SURFACE },
            { "samslavesurface", Message.eServerIDs.SAM_SLAVE_SURFACE },
        };

        /// <summary>
        /// The pipe of a surface, found from its process name by ignoring case
        /// (LeftMasterSurface -> leftmastersurface); null for an unknown surface.
        /// </summary>
        public static string PipeNameOf(string surfaceName)
        {
            foreach (string pipeName in Servers.Keys)
            {
                if (string.Equals(pipeName, surfaceName, StringComparison.OrdinalIgnoreCase))
                {
                    return pipeName;
                }
            }
            return null;
        }
    }
}
