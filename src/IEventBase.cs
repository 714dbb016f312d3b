using Common;

/// <summary>A timed activity of the server: its id and kind.</summary>
public interface IEventBase
{
    uint GetID();
    TActivityTypeEx GetType();
}
