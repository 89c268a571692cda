/*
 * Response shape for a player's grade: a status, message and timestamp around a data object
 * holding points, experience, grade and progress. Experience, grade and progress are strings. The
 * nested data object is created on construction.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MS;

public class PersonalGradeInfo
{
    public int status;
    public string message;
    public long timestamp;
    public PersonalGradeData data = new PersonalGradeData();
}

public class PersonalGradeData
{
    public int id;
    public long userId;
    public int integral;//积分
    public string exp;//经验
    public string grade;//等级
    public string propportion;//属性进度……
}
