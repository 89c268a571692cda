using System.Collections.Generic;

/// <summary>
/// json 파싱 , * 변수명을 대소문자 구분한다. *
/// </summary>
public class CalriNiaNFTCollection
{
    /// <summary>
    /// Starts empty, not null.
    /// </summary>
    public List<CalriNiaNFT> nfts = new List<CalriNiaNFT>();
}
