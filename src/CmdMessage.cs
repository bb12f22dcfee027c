/*
 * Builds a table from id values to handler names out of CmdConstant and answers lookups by id.
 * init must run before getCmd, which returns null for an id with no entry.
 */
using System;
using System.Collections;
using System.Reflection;

public class CmdMessage
{
	public static Hashtable CMD_TABLE = new Hashtable();

	public static void init()
	{
		Assembly executingAssembly = Assembly.GetExecutingAssembly();
		Type type = executingAssembly.GetType("CmdConstant");
		FieldInfo[] fields = type.GetFields();
		int i = 0;
		for (int num = fields.Length; i < num; i++)
		{
			FieldInfo fieldInfo = fields[i];
			// Only Int16 fields are taken, so int and string constants are skipped.
			if (fieldInfo.FieldType.Name == "Int16")
			{
				string name = fieldInfo.Name;
				short key = (short)fieldInfo.GetValue(null);
				CMD_TABLE[key] = "do" + name;
			}
		}
	}

	public static string getCmd(short cmd)
	{
		return (string)CMD_TABLE[cmd];
	}
}
