/*
 * Integer grid coordinate that can step one cell in a compass direction, move one random step, and
 * save or load itself as x and y XML child elements. North increases y and east increases x.
 */
using System;
using System.Xml;
using UnityEngine;

public struct IVector2
{
	public IVector2(int initX = 0, int initY = 0)
	{
		x = initX;
		y = initY;
	}

	// Methods
	public void ApplyDirection(GridDirection direction)
	{
		switch (direction)
		{
			case GridDirection.Northwest: x -= 1; y += 1; break;
			case GridDirection.North: y += 1; break;
			case GridDirection.Northeast: x += 1; y += 1; break;
			case GridDirection.West: x -= 1; break;
			case GridDirection.None: break;	// do nothing
			case GridDirection.East: x += 1; break;
			case GridDirection.Southwest: x -= 1; y -= 1; break;
			case GridDirection.South: y -= 1; break;
			case GridDirection.Southeast: x += 1; y -= 1; break;
		}
	}

	/// <summary>
	/// Range(1, 10) yields 1 to 9. Without allowNone the roll is 1 to 8, and values from 5 up shift
	/// by one, so a roll of 5 becomes 6 and the final index is never 5.
	/// </summary>
	public void ApplyRandomDirection(bool allowNone = false)
	{
		int dirIndex;

		if (allowNone == true)
		{
			dirIndex = UnityEngine.Random.Range(1, 10);
		}
		else
		{
			dirIndex = UnityEngine.Random.Range(1, 9);
			if (dirIndex >= 5)
			{
				++dirIndex;     // need to account for index 5 ('None')
			}
		}
		
		ApplyDirection((GridDirection)dirIndex);
	}

	/// <summary>
	/// Only x and y children are read, and a missing child leaves that coordinate unchanged.
	/// </summary>
	public void LoadFromXmlNode(XmlNode node)
	{
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.Name)
			{
				case "x":
					x = System.Convert.ToInt32(child.InnerText);
					break;
                case "y":
                    y = System.Convert.ToInt32(child.InnerText);
                    break;
			}
		}
	}

	/// <summary>
	/// The element name is chosen by the caller, so one node can hold several vectors under
	/// different names.
	/// </summary>
	public XmlNode SaveToXmlNode(XmlDocument document, string name)
	{
		XmlNode childNode = document.CreateElement(name);

		XmlUtility.AddInnerTextNode(childNode, "x", x.ToString());
		XmlUtility.AddInnerTextNode(childNode, "y", y.ToString());

		return childNode;
	}

	// Variables
	public int x;
	public int y;
}
