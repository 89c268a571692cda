/*
 * A plain data record that pairs a TestType with a float value for a list item.
 */
using UnityEngine;
using MS;

public class TestData : TDataBase
{
    public TestType type;
    public float value;

    public TestData()
    {

    }

    public TestData(TestType type, float value)
    {
        this.type = type;
        this.value = value;
    }
}
