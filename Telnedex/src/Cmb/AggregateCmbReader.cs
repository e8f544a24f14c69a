/*
 * Fans each CMB reading callback out to every registered child reader, in the order they were
 * added, and combines their boolean answers. Once an error is recorded through Error, later move,
 * layer and toolpath callbacks are dropped for all children, but Done still reaches each of them.
 * Result may only be called after Done; it then returns true only if every child reports true, or
 * throws all recorded errors together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace Telnedex.Cmb
{
    public class AggregateCmbReader : ICmbReader<bool>
    {
        /// <summary>
        /// Errors recorded through Error; once this list is non-empty, further events stop being
        /// forwarded and Result throws.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        private readonly List<ICmbReader<bool>> _readers = new List<ICmbReader<bool>>();

        private bool _done;

        public void AddReader(ICmbReader<bool> reader)
        {
            _readers.Add(reader);
        }

        public void OnMove(int layer, CmbBeadPoint point)
        {
            if (this._errors.Count > 0)
            {
                return;
            }
            this._readers.ForEach(delegate(ICmbReader<bool> reader)
                {
                    reader.OnMove(layer, point);
                });
        }

        public void OnNewLayer(int layer, BoundingBox bbox, float fSliceHeight)
        {
            if (this._errors.Count > 0)
            {
                return;
            }
            this._readers.ForEach(delegate(ICmbReader<bool> reader)
                {
                    reader.OnNewLayer(layer, bbox, fSliceHeight);
                });
        }

        public void OnToolpath(int tpIndx, short extruderId, short partIndx, float vol, float time, ToolpathPurposeType toolpathPurpose)
        {
            if (this._errors.Count > 0)
            {
                return;
            }
            _readers.ForEach(delegate(ICmbReader<bool> reader)
                {
                    reader.OnToolpath(tpIndx, extruderId, partIndx, vol, time, toolpathPurpose);
                });
        }

        public void Done()
        {
            this._readers.ForEach(delegate(ICmbReader<bool> reader)
                {
                    reader.Done();
                });
            // Set only after every child's Done returns, so if a child's Done throws, Result keeps
            // reporting that the reader is still processing.
            this._done = true;
        }

        public void Error(Exception exception)
        {
            this._errors.Add(exception);
        }

        public bool Result()
        {
            if (!this._done)
            {
                throw new Exception("Reader is still processing");
            }
            if (this._errors.Count == 0)
            {
                // With no readers added this is true, because All over an empty list is true.
                return _readers.All(reader => reader.Result());
            }
            throw new AggregateException(this._errors);
        }
    }
}
