/*
 * Stores an int as a random offset plus a remainder, so the stored field differs from the real
 * value by a random amount; each setValue draws a new offset.
 */
using ClientCore;

public class FakeInt
{
	private int fake_value;
	private int offset_value;

	public FakeInt(int value = 0)
	{
		this.setValue(value);
	}

	public void addValue(int value)
	{
		this.setValue(this.getValue() + value);
	}

	public string getString()
	{
		return this.getValue().ToString();
	}

	public int getValue()
	{
		return this.fake_value + this.offset_value;
	}

	public void minusSelf()
	{
		this.minusValue(1);
	}

	public void minusValue(int value)
	{
		this.setValue(this.getValue() - value);
	}

	public static FakeInt operator--(FakeInt para)
	{
		// These operators return new instances and leave the operand unchanged, unlike minusSelf
		// and plusSelf.
		return new FakeInt(para.getValue() - 1);
	}

	public static FakeInt operator++(FakeInt para)
	{
		return new FakeInt(para.getValue() + 1);
	}

	public void plusSelf()
	{
		this.addValue(1);
	}

	private void refreshOffset()
	{
		this.offset_value = ToolsFunctions.GetRandom(-1000, 1000);
    }

	public void setValue(int value)
	{
		this.refreshOffset();
		// For example, value 50 with offset 300 stores -250, and getValue returns -250 + 300 = 50.
		this.fake_value = value - this.offset_value;
	}
}
