/// <summary>
/// Holds two string names: floorModelName and foorMapsName.
/// </summary>
public class PutFloorOnGridData
{
    public string floorModelName;
    public string foorMapsName;
}
