/*
 * Holds one named, skin-aware color for SVG rendering: a base color value plus a skin color id, a
 * base skin color id, opacity, tone delta, an optional gradient and a rotation angle. Every public
 * setter goes through SetValue, which raises PropertyChanged only when the stored value actually
 * changes. The color passed at construction is kept as a default, which lets ShouldSerialize
 * report edits and Reset undo them. Clone builds an independent copy that keeps that default and
 * gets its own copy of the gradient.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Skins.Info;
using DevExpress.Utils.Extensions;

namespace DevExpress.Utils.Svg
{
    public class SvgColor : INotifyPropertyChanged
    {
        string nameCore;
        string skinColorIdCore;
        string baseSkinColorIdCore;
        Color valueCore;
        /// <summary>
        /// The color given at construction. The Value setter never changes it, so it stays the
        /// baseline for ShouldSerialize and Reset. Only Clone overwrites it, and only on the new
        /// copy.
        /// </summary>
        Color defaultColor;
        double opacityCore;
        double toneDeltaCore;
        bool useToneDeltaCore;
        SvgGradient gradientCore;
        int rotationAngleCore;
        /// <summary>
        /// The overloads chain down to the full constructor with these defaults: empty skin color
        /// id, opacity 1.0, tone delta 0.0, tone delta enabled, rotation angle 90, no gradient and
        /// an empty base skin color id.
        /// </summary>
        public SvgColor(string name, Color value) : this(name, value, string.Empty) { }
        /// <summary>
        /// Value and the default are both Color.Empty here. Assigning any real color later makes
        /// ShouldSerialize return true.
        /// </summary>
        public SvgColor(string name, SvgGradient gradient) : this(name, Color.Empty, string.Empty, 1.0, 0.0, true, 90, gradient) { }
        public SvgColor(string name, Color value, string skinColorId) : this(name, value, skinColorId, 1.0) { }
        public SvgColor(string name, Color value, string skinColorId, double opacity) : this(name, value, skinColorId, opacity, 0.0) { }
        public SvgColor(string name, Color value, string skinColorId, double opacity, double toneDelta) :
            this(name, value, skinColorId, opacity, toneDelta, true) { }
        public SvgColor(string name, Color value, string skinColorId, double opacity, double toneDelta, bool useToneDelta) :
            this(name, value, skinColorId, opacity, toneDelta, useToneDelta, 90) { }
        public SvgColor(string name, Color value, string skinColorId, double opacity, double toneDelta, bool useToneDelta, int rotationAngle) :
            this(name, value, skinColorId, opacity, toneDelta, useToneDelta, rotationAngle, null) { }
        public SvgColor(string name, Color value, string skinColorId, double opacity, double toneDelta, bool useToneDelta, int rotationAngle, SvgGradient gradient) :
            this(name, value, skinColorId, opacity, toneDelta, useToneDelta, rotationAngle, gradient, string.Empty) { }
        public SvgColor(string name, Color value, string skinColorId, double opacity, double toneDelta,
            bool useToneDelta, int rotationAngle, SvgGradient gradient, string baseSkinColorId) {
            // Runs once per construction. Each Clone also passes through here and increments the
            // counter.
            SkinCounters.SvgColorCounter++;
            this.nameCore = name;
            this.valueCore = value;
            this.defaultColor = value;
            this.skinColorIdCore = skinColorId;
            this.opacityCore = opacity;
            this.toneDeltaCore = toneDelta;
            this.useToneDeltaCore = useToneDelta;
            this.gradientCore = gradient;
            this.rotationAngleCore = rotationAngle;
            this.baseSkinColorIdCore = baseSkinColorId;
        }
        [DefaultValue("")]
        public string Name {
            get { return nameCore; }
            set { SetValue(ref nameCore, value, "Name"); }
        }
        public Color Value {
            get { return valueCore; }
            set { SetValue(ref valueCore, value, "Value"); }
        }
        [DefaultValue("")]
        public string BaseSkinColorId {
            get { return baseSkinColorIdCore; }
            set { SetValue(ref baseSkinColorIdCore, value, "BaseSkinColorId"); }
        }
        [DefaultValue("")]
        public string SkinColorId {
            get { return skinColorIdCore; }
            set { SetValue(ref skinColorIdCore, value, "SkinColorId"); }
        }
        [DefaultValue(1.0), EditorBrowsable(EditorBrowsableState.Never)]
        public double Opacity {
            get { return opacityCore; }
            set { SetValue(ref opacityCore, value, "Opacity"); }
        }
        [DefaultValue(0.0), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double ToneDelta {
            get { return toneDeltaCore; }
            set { SetValue(ref toneDeltaCore, value, "ToneDelta"); }
        }
        [DefaultValue(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool UseToneDelta {
            get { return useToneDeltaCore; }
            set { SetValue(ref useToneDeltaCore, value, "UseToneDelta"); }
        }
        [DefaultValue(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public SvgGradient Gradient
        {
            get { return gradientCore; }
            set { SetValue(ref gradientCore, value, "Gradient"); }
        }
        [DefaultValue(90), EditorBrowsable(EditorBrowsableState.Never)]
        public int RotationAngle {
            get { return rotationAngleCore; }
            set { SetValue(ref rotationAngleCore, value, "RotationAngle"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// object.Equals copes with null fields such as Gradient or the strings. Assigning an equal
        /// value is therefore a no-op and raises no event.
        /// </summary>
        protected void SetValue<T>(ref T field, T value, string propertyName)
        {
            if (object.Equals(field, value)) return;
            field = value;
            RaisePropertyChanged(propertyName);
        }
        void RaisePropertyChanged(string propertyName)
        {
            // Listeners receive the literal property name passed by each setter. Renaming a
            // property without updating that string would notify under the old name.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public virtual SvgColor Clone() {
            // The constructor sets defaultColor to the current Value, so the initializer restores
            // the source's default. For example, a color created as Red and later set to Blue
            // gives a clone whose Value is Blue and whose default is Red. BaseSkinColorId is set
            // afterwards because this overload passes an empty one.
            return new SvgColor(Name, Value, SkinColorId, Opacity, ToneDelta, UseToneDelta, RotationAngle, (SvgGradient)MayBe.Get<SvgGradient, SvgElement>(Gradient, x => x.DeepCopy(null), null)) { defaultColor = this.defaultColor, BaseSkinColorId = baseSkinColorIdCore };
        }
        public bool ShouldSerialize()
        {
            // True only when Value differs from the construction color. For example, a color
            // created as Red returns false until Value is changed to anything else.
            return Value != defaultColor;
        }
        public void Reset()
        {
            // Goes through the Value setter, so PropertyChanged for "Value" fires only if the
            // color had been changed.
            Value = defaultColor;
        }
    }
}
