using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the tween results will be heading.
	/// </summary>

    public enum Direction
    {
        /// <summary>
        /// Reverse and Forward have opposite signs, and DisableCondition reuses the same -1 and 1
        /// values, so the two enums line up by integer value.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

	/// <summary>
	/// Tween playback should affect the enabled state of the objects.
	/// </summary>

    public enum EnableCondition
    {
		/// <summary>
		/// Do not do anything.
		/// </summary>

        DoNothing = 0,

		/// <summary>
		/// Enable the listed objects before beginning the animation.
		/// </summary>

        EnableThenPlay = 1,

		/// <summary>
		/// Ignore the disabled state -- play the animation regardless of whatever state the targets are in.
		/// </summary>

        IgnoreDisabledState = 2,
    }

	/// <summary>
	/// Conditions under which the tweens will be disabled.
	/// </summary>

    public enum DisableCondition
    {
		/// <summary>
		/// Disable all tweens after the tween finishes animating in reverse.
		/// </summary>

        DisableAfterReverse = -1,

		/// <summary>
		/// Do not disable the tween after it finishes animating.
		/// </summary>

        DoNotDisable = 0,

		/// <summary>
		/// Disable all tweens after the tween finishes animating forward.
		/// </summary>

        DisableAfterForward = 1,
    }

	/// <summary>
	/// Events that can trigger animations.
	/// </summary>

    public enum Trigger
    {
        /// <summary>
        /// Values are implicit and follow declaration order, so inserting or reordering members
        /// shifts the stored integers of every later trigger.
        /// </summary>
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse
    }
}
