/*
 * Declares two internal enums: a four-value status flag and a three-step Low-to-High level.
 */
namespace Anpr.Engine
{
   internal enum StatusFlag{Ready,Busy,Paused,Stopped}
   internal enum LevelKind { Low, Medium, High}
}
