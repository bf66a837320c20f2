/*
 * A route segment, identified by its SegmentNumber plus the ObjectBase data.
 */
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Segment : ObjectBase
    {
        public Segment()
        {
        }

      public int SegmentNumber { get; set; }
    }
}
