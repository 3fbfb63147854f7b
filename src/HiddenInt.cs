/*
 * Stores an int plus a random offset that is re-rolled on each set, so an offset of 500 stores 7
 * as 507.
 */
using UnityEngine;

public class HiddenInt  {
	
	private int _value;
	private int offset;
	public HiddenInt (int startValue = 0)
	{
		Value = startValue;
	}
	
	public int Value
	{
		get { return _value - offset; }
		set { offset = UnityEngine.Random.Range(-1000000, 1000000); _value = offset + value; }
	}
	
}
