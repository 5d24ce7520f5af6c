/*
 * Holds a value as text, set either directly or through the typed IntValue, FloatValue,
 * DoubleValue and BoolValue setters inherited from ValueBase. Both string forms wrap the escaped
 * text in double quotes. WriteTo serialises the value as a one-byte ValueTag followed by the
 * payload, choosing the first typed form that reproduces the stored text.
 */
using System;
using System.IO;
namespace UTNotifications
{
    public class VariantValue : ValueBase
    {
        private string textValue;
        public override string ToString()
        {
            return "\"" + ValueBase.Escape(this.textValue) + "\"";
        }
        public VariantValue(float value)
        {
            this.FloatValue = value;
        }
        public override string ToFormattedString(string indent)
        {
            // The indent argument is ignored, so the formatted form matches ToString.
            return "\"" + ValueBase.Escape(this.textValue) + "\"";
        }
        public VariantValue(string value)
        {
            this.textValue = value;
        }
        public VariantValue(bool value)
        {
            this.BoolValue = value;
        }
        public override string Text
        {
            get
            {
                return this.textValue;
            }
            set
            {
                this.textValue = value;
            }
        }
        public override void WriteTo(BinaryWriter writer)
        {
            // Each check writes this value's typed reading into a fresh probe and compares the
            // probe's text with this one; equal text means that type preserves the value, so it is
            // written in that form. Integer is tried first, then float, double and boolean, with
            // the string written as the fallback.
            VariantValue probe = new VariantValue("");
            probe.IntValue = this.IntValue;
            if (probe.textValue == this.textValue)
            {
                writer.Write((byte)ValueTag.Integer);
                writer.Write(this.IntValue);
                return;
            }
            probe.FloatValue = this.FloatValue;
            if (probe.textValue == this.textValue)
            {
                writer.Write((byte)ValueTag.Float);
                writer.Write(this.FloatValue);
                return;
            }
            probe.DoubleValue = this.DoubleValue;
            if (probe.textValue == this.textValue)
            {
                writer.Write((byte)ValueTag.Double);
                writer.Write(this.DoubleValue);
                return;
            }
            probe.BoolValue = this.BoolValue;
            if (probe.textValue == this.textValue)
            {
                writer.Write((byte)ValueTag.Boolean);
                writer.Write(this.BoolValue);
                return;
            }
            writer.Write((byte)ValueTag.String);
            writer.Write(this.textValue);
        }
        public VariantValue(int value)
        {
            this.IntValue = value;
        }
        public VariantValue(double value)
        {
            this.DoubleValue = value;
        }
    }
}
