/*
 * Declares ConstUI, a class with no members.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using MS;
public class ConstUI
{
}
