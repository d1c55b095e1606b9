/*
 * Enumerations shared by game objects for activation, overlap, triggers, moving platforms, teams,
 * thrown blocks and movement.
 */
namespace Mutanimalz.GameObjects
{
    public enum ActivationState
    { 
        None, All, Activated, Deactivated
    }

    public enum Direction
    {
        /// <summary>
        /// Left and Right hold -1 and 1, so casting a Direction to int gives a horizontal sign.
        /// </summary>
        Left = -1, 
        Right = 1
    }

    public enum KeyPointType
    {
        None, Stop, Open, Close
    }

    public enum Movement
    { 
        Air, Ground 
    }

    public enum MovingPlatformMode
    {
        Once, Loop, PingPong
    }

    public enum MovingPlatformState
    { 
        None, Opening, Closing 
    }

    public enum OverlappingState
    { 
        None, All, Overlapping, NotOverlapping
    }

    public enum Team 
    { 
        None, A, B 
    }

    public enum ThrowBlockState 
    {
        None, IsHold, IsThrown 
    }

    public enum TriggerContainmentType 
    { 
        None, Contains, Intersects 
    }

    public enum TriggerMode 
    { 
        Activate, Toggle, WhileOverlapping, AutoDeactivate 
    }

    public enum TriggerType 
    { 
        None, Jump, Zone 
    }
}
