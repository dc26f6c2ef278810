// The game's own namespaces that src names only in using lines; they hold no types.

// ClimbableEdge, ClimbableCliff
namespace Quiet.Inputs
{
}

// AnyStateToSwimCondition, AnyStateToFallDownCondition
namespace Player
{
}

// JumpState
namespace Grit
{
}

// TorsaRa/LinkClimbableHelper
namespace NoBoilerplate
{
}

// TorsaRa/LinkClimbableHelper
namespace Utility
{
}
