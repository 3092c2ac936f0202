/*
 * Keeps int and double values in static dictionaries as text in which each character of the number
 * is followed by a random character from keyChange. The getters strip every keyChange character,
 * parse what remains, and return 0 for unknown names; Add and Minus read the value, change it and
 * write it back.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class EncriptValue : MonoBehaviour
{

    public static Dictionary<string, string> listInt = new Dictionary<string, string>();
    public static Dictionary<string, string> listDouble = new Dictionary<string, string>();

    public static string keyChange = "xkgjasygjahsd";

	public static void SetInt(string name, int value)
	{
		string encript = "";
		
		for(int i = 0; i < value.ToString().Length; i++)
		{
			// For 42 the stored text is '4', a random key character, '2' and another random one,
			// so the same value can be stored differently each time.
			encript = encript + $"{value.ToString()[i]}{keyChange[Random.Range(0, keyChange.Length)]}"; 
		}

		if (!listInt.ContainsKey(name))
		{
			listInt.Add(name, encript);
		}
		else
		{
			listInt[name] = encript;
		}
	}

	public static void AddInt(string name, int value)
	{
		SetInt(name, GetInt(name) + value);
		
		
	}

	public static void MinusInt(string name, int value)
	{
		SetInt(name, GetInt(name) - value);
	}
	public static int GetInt(string name)
	{
		if (listInt.ContainsKey(name))
		{
			// Parsing relies on no character of the number's own text appearing in keyChange.
			return int.Parse(new string(listInt[name].Where(c => !keyChange.Contains(c)).ToArray()));
		}
		return 0;
	}

	public static void SetDouble(string name, double value)
	{
		string encript = "";
		
		for(int i = 0; i < value.ToString().Length; i++)
		{
			encript = encript + $"{value.ToString()[i]}{keyChange[Random.Range(0, keyChange.Length)]}"; 
		}

		if (!listDouble.ContainsKey(name))
		{
			listDouble.Add(name, encript);
		}
		else
		{
			listDouble[name] = encript;
		}
	}

	public static void AddDouble(string name, double value)
	{
		SetDouble(name, GetDouble(name) + value);
	}

	public static void MinusDouble(string name, double value)
	{
		SetDouble(name, GetDouble(name) - value);
	}
	public static double GetDouble(string name)
	{
		if (listDouble.ContainsKey(name))
		{
			return double.Parse(new string(listDouble[name].Where(c => !keyChange.Contains(c)).ToArray()));
		}
		return 0;
	}
	
	
}
