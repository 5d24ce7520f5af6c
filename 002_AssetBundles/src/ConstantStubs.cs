/// <summary>
/// Static methods with fixed results. Each FlagTrue method returns true, each FlagFalse method
/// returns false, and each Stub method has an empty body. None of them takes arguments or reads or
/// changes any state, so a call can be swapped for its constant result without changing behavior.
/// </summary>
public class ConstantStubs
{
	/// <summary>
	/// Always returns false, so code that runs only on a true result from this call never runs.
	/// </summary>
	public static bool FlagFalse1()
	{
		return false;
	}

	/// <summary>
	/// Always returns true, so checks guarded by this call always pass.
	/// </summary>
	public static bool FlagTrue2()
	{
		return true;
	}

	public static bool FlagFalse3()
	{
		return false;
	}

	/// <summary>
	/// The body is empty, so calling this has no effect.
	/// </summary>
	public static void Stub4()
	{
	}

	public static void Stub5()
	{
	}

	public static bool FlagTrue6()
	{
		return true;
	}

	public static bool FlagTrue7()
	{
		return true;
	}

	public static bool FlagFalse8()
	{
		return false;
	}

	public static bool FlagFalse9()
	{
		return false;
	}

	public static void Stub10()
	{
	}

	public static void Stub11()
	{
	}

	public static void Stub12()
	{
	}

	public static bool FlagTrue13()
	{
		return true;
	}

	public static bool FlagTrue14()
	{
		return true;
	}

	public static void Stub15()
	{
	}

	public static void Stub16()
	{
	}

	public static bool FlagTrue17()
	{
		return true;
	}

	public static bool FlagTrue18()
	{
		return true;
	}

	public static bool FlagFalse19()
	{
		return false;
	}

	public static void Stub20()
	{
	}

	public static bool FlagFalse21()
	{
		return false;
	}

	public static void Stub22()
	{
	}

	public static bool FlagFalse23()
	{
		return false;
	}

	public static void Stub24()
	{
	}

	public static void Stub25()
	{
	}

	public static void Stub26()
	{
	}

	public static void Stub27()
	{
	}

	public static void Stub28()
	{
	}

	public static void Stub29()
	{
	}

	public static void Stub30()
	{
	}

	public static bool FlagTrue31()
	{
		return true;
	}

	public static bool FlagFalse32()
	{
		return false;
	}

	public static void Stub33()
	{
	}

	public static bool FlagFalse34()
	{
		return false;
	}

	public static bool FlagFalse35()
	{
		return false;
	}

	public static void Stub36()
	{
	}

	public static void Stub37()
	{
	}

	public static bool FlagFalse38()
	{
		return false;
	}

	public static bool FlagTrue39()
	{
		return true;
	}

	public static void Stub40()
	{
	}

	public static void Stub41()
	{
	}

	public static void Stub42()
	{
	}

	public static void Stub43()
	{
	}

	public static bool FlagTrue44()
	{
		return true;
	}

	public static bool FlagTrue45()
	{
		return true;
	}

	public static bool FlagFalse46()
	{
		return false;
	}

	public static bool FlagTrue47()
	{
		return true;
	}

	public static void Stub48()
	{
	}

	public static bool FlagTrue49()
	{
		return true;
	}

	public static bool FlagTrue50()
	{
		return true;
	}

	public static void Stub51()
	{
	}

	public static void Stub52()
	{
	}

	public static bool FlagFalse53()
	{
		return false;
	}

	public static void Stub54()
	{
	}

	public static bool FlagFalse55()
	{
		return false;
	}

	public static void Stub56()
	{
	}

	public static bool FlagFalse57()
	{
		return false;
	}

	public static void Stub58()
	{
	}

	public static void Stub59()
	{
	}

	public static bool FlagFalse60()
	{
		return false;
	}

	public static bool FlagFalse61()
	{
		return false;
	}

	public static bool FlagTrue62()
	{
		return true;
	}

	public static bool FlagFalse63()
	{
		return false;
	}

	public static bool FlagFalse64()
	{
		return false;
	}

	public static bool FlagFalse65()
	{
		return false;
	}

	public static void Stub66()
	{
	}

	public static void Stub67()
	{
	}

	public static bool FlagTrue68()
	{
		return true;
	}

	public static bool FlagTrue69()
	{
		return true;
	}

	public static bool FlagFalse70()
	{
		return false;
	}

	public static void Stub71()
	{
	}

	public static bool FlagFalse72()
	{
		return false;
	}

	public static void Stub73()
	{
	}

	public static void Stub74()
	{
	}

	public static bool FlagFalse75()
	{
		return false;
	}

	/// <summary>
	/// Returns false on every call, like every other FlagFalse method in this class.
	/// </summary>
	public static bool FlagFalse76()
	{
		return false;
	}
}
