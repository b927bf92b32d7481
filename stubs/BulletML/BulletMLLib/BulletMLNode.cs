/*
 * Replaces the missing part of BulletMLLib (the C# BulletML library): the pattern file's nodes, the
 * System.Xml parser that reads a pattern into them, and the values of their expressions ($rank;
 * the arithmetic is handed on to CodingSeb.ExpressionEvaluator).
 * Written from the callers in src/ (the six task files, BulletSourceScript's users).
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using CodingSeb.ExpressionEvaluator;
using UnityEngine;

namespace BulletMLLib {
    public class BulletMLNode {
        static readonly ExpressionEvaluator evaluator = new ExpressionEvaluator { OptionForceIntegerNumbersEvaluationsAsDoubleByDefault = true };

        public string Name { get; private set; }
        public string Label { get; private set; }
        public string Type { get; private set; }
        public string Text { get; private set; }
        public List<BulletMLNode> Children { get; private set; }

        // Reads a pattern file (root element <bulletml>) into its root node.
        public static BulletMLNode Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return Read(doc.DocumentElement);
        }

        static BulletMLNode Read(XmlElement element)
        {
            BulletMLNode node;
            switch (element.Name) {
                case "repeat": node = new RepeatNode(); break;
                case "direction": node = new DirectionNode(); break;
                case "speed": node = new SpeedNode(); break;
                case "trigger": node = new TriggerNode(); break;
                case "vanish": node = new VanishNode(); break;
                case "wait": node = new WaitNode(); break;
                default: node = new BulletMLNode(); break;
            }
            node.Name = element.Name;
            node.Label = element.GetAttribute("label");
            node.Type = element.GetAttribute("type");
            node.Text = element.InnerText.Trim();
            node.Children = new List<BulletMLNode>();
            foreach (XmlNode child in element.ChildNodes) {
                if (child is XmlElement) {
                    node.Children.Add(Read((XmlElement)child));
                }
            }
            return node;
        }

        public BulletMLNode GetChild(string name)
        {
            return Children.Find(c => c.Name == name);
        }

        public float GetValue(BulletMLTask task)
        {
            string text = Regex.Replace(Text, @"\$rank", m => "(" + task.Bullet.MyBulletManager.Rank.ToString("0.0#######", CultureInfo.InvariantCulture) + ")");
            float value;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
                return value;
            }
            return System.Convert.ToSingle(evaluator.Evaluate(text), CultureInfo.InvariantCulture);
        }
    }

    public class RepeatNode : BulletMLNode {
    }

    public class DirectionNode : BulletMLNode {
        // The angle in radians, clockwise from up, that a <direction> of a fire names for the firing bullet.
        public float GetDirection(BulletMLTask task, Bullet bullet)
        {
            float value = GetValue(task) * Mathf.Deg2Rad;
            switch (Type) {
                case "absolute":
                    return value;
                case "sequence":
                    return bullet.LastFireDirection + value;
                default:
                    return bullet.AimDirection() + value;
            }
        }
    }

    public class SpeedNode : BulletMLNode {
    }

    public class TriggerNode : BulletMLNode {
    }

    public class VanishNode : BulletMLNode {
    }

    public class WaitNode : BulletMLNode {
    }
}
