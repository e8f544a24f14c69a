/*
 * Fixed on-demand upload settings: the pipe name, the one accepted command and the buffer size.
 */
namespace GathererRefactor.Configuration
{
    public class OnDemandGatherer
    {
        public string DataGathererIpcPipeName => "gc_data_gatherer_pipe";
        public string AllowedCommand => "OnDemandUpload";
        public int BufferSize => 255;
    }
}
