using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using MS;
using EventGroup = MS.Event.Group;
using EventDefine = MS.Event.Define;
/// <summary>
/// Has no members; it holds no constants or state.
/// </summary>
public class ConstUI
{
}
