/*
 * Carries the entity being added or updated to repository event handlers.
 */
using System;

namespace LanriRen.QUALARO.Data
{
    public class AddOrUpdateEventArgs:EventArgs
    {
        public Object Entity { get; set; }
        public AddOrUpdateEventArgs(Object entity)
        {
            Entity = entity;
        }
    }
}
