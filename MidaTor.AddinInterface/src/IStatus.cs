/*
 * Contract exposing settable Enable and Visuable flags plus a StatuChanged event.
 */
namespace MidaTor.AddinInterface
{
    using System;

    public interface IStatus
    {
        event EventHandler StatuChanged;

        bool Enable { get; set; }

        bool Visuable { get; set; }
    }
}
