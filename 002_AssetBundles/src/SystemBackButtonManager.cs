/*
 * Lets a UI Button on the same GameObject be pressed by releasing Escape or a virtual "Back"
 * button, by invoking its onClick as a click would. Awake caches the Button, and Update polls
 * input each frame. It invokes only when an instance flag and a static flag shared by every
 * instance are both true, the button is interactable and SemaphoreManager.GreenLight approves both
 * HideTarget fields. The remaining public methods only set one of the two flags.
 */
using UnityEngine;
using UnityEngine.UI;


// attach to back button, if assigned, "bypasses" the system back button and invokes the button's onClick
public class SystemBackButtonManager : MonoBehaviour {
#region Variables

	/// <summary>
	/// Per-instance switch: false makes this component ignore input but leaves the others
	/// untouched.
	/// </summary>
	private bool isActive = true;
	/// <summary>
	/// Static, so a single setter call on any instance or on the class switches back handling for
	/// every instance at once.
	/// </summary>
	private static bool isActiveGlobal = true;
	/// <summary>
	/// Both tags are passed to SemaphoreManager.GreenLight, and both must pass before the click is
	/// forwarded.
	/// </summary>
	public HideTarget checkAgainstSemaphoreTag;
	public HideTarget checkAgainstSemaphoreTag2;
	/// <summary>
	/// Set once in Awake and never reassigned.
	/// </summary>
	private Button myButton;

#endregion

#region Unity methods

	/// <summary>
	/// Awake runs before Update, so the cached button is in place before any input is polled.
	/// </summary>
	void Awake()
	{
		// GetComponent yields null when this GameObject has no Button, and the null test in Update
		// then blocks every invoke.
		myButton = gameObject.GetComponent<Button>();
	}

	/// <summary>
	/// Polled once per frame while the component is enabled.
	/// </summary>
	void Update()
	{
		// check for local and global flag setting before allowing button function to execute!
		if (!isActive || !isActiveGlobal)
			return;

		// The Up variants are true only on the frame of release, so one Escape press fires at most
		// one invoke per instance. With two active instances, both forward their own click on that
		// frame. "Back" must exist as a virtual button in the project's input settings.
		if ( 
			Input.GetKeyUp( KeyCode.Escape ) || 
			Input.GetButtonUp ( "Back" ) 
		)
		{
			// Conditions are checked left to right with short-circuiting, so GreenLight is not
			// called when the button is missing or not interactable, and the second tag is not
			// checked when the first fails.
			if ( null != myButton && myButton.interactable && SemaphoreManager.GreenLight( checkAgainstSemaphoreTag ) && SemaphoreManager.GreenLight( checkAgainstSemaphoreTag2 ) )
			{
				// Runs every listener registered on the button, as a pointer click would.
				myButton.onClick.Invoke();
			}
		}
	}

#endregion

#region Own methods

	// local set isActive
	public void SetActiveLocal( bool setActiveTo )
	{
		// Takes effect on the next Update.
		isActive = setActiveTo;
	}

	// global set isActiveGlobal
	public static void SetActiveGlobal( bool setActiveTo )
	{
		// Example: SetActiveGlobal(false) makes every instance's Update return early until some
		// global setter passes true.
		isActiveGlobal = setActiveTo;
	}

#endregion

	/// <summary>
	/// Each SetLocalEnabled method sets only this instance's isActive, the same as SetActiveLocal.
	/// </summary>
	public void SetLocalEnabled1( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	/// <summary>
	/// Each SetGlobalEnabled method sets the shared static isActiveGlobal, the same as
	/// SetActiveGlobal, whatever number it carries.
	/// </summary>
	public static void SetGlobalEnabled1( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled2( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled6( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled3( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled22( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled2( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled4( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled3( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled5( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled4( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled5( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled6( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled7( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled8( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	/// <summary>
	/// Global setters can be called without an instance, as they are static.
	/// </summary>
	public static void SetGlobalEnabled7( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled9( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled9( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled10( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled11( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled12( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled13( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled8( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled14( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled18( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled15( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled16( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled17( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled10( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled12( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled13( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled11( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled19( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled15( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled16( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled17( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled14( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	/// <summary>
	/// The last call to any local setter wins, whichever number it carries.
	/// </summary>
	public void SetLocalEnabled18( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled19( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled20( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled21( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled20( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled21( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled24( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public static void SetGlobalEnabled23( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled22( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled23( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled24( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public static void SetGlobalEnabled25( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}

	public void SetLocalEnabled25( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled26( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled27( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled28( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled29( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled30( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled31( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled32( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled33( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	public void SetLocalEnabled34( bool setActiveTo )
	{
		isActive = setActiveTo;
	}

	/// <summary>
	/// Example: SetLocalEnabled5(true) after SetGlobalEnabled26(false) still leaves this button
	/// inert, because both flags must be true.
	/// </summary>
	public static void SetGlobalEnabled26( bool setActiveTo )
	{
		isActiveGlobal = setActiveTo;
	}
}
