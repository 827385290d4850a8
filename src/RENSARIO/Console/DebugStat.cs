/*
 * UI Toolkit element that shows a name and a value side by side in a row, with a colon after the
 * name. It can be built in code or from UXML, where the Name and Value attributes fill the two
 * labels. After that, only the value changes, through SetValue.
 */
using UnityEngine.UIElements;

namespace RENSARIO.Console
{
    public class DebugStat : VisualElement
    {
        private Label nameLabel;
        private Label valueLabel;

        /// <summary>
        /// The parameterless constructor lets UxmlFactory create the element; the traits then
        /// overwrite both labels.
        /// </summary>
        public DebugStat() : this("", "")
        {
        }

        public DebugStat(string name, string value)
        {
            style.flexDirection = FlexDirection.Row;

            nameLabel = new Label(name + ": ");
            valueLabel = new Label(value);
            Add(nameLabel);
            Add(valueLabel);
        }

        public void SetValue(string value)
        {
            valueLabel.text = value;
        }

        new public class UxmlFactory : UxmlFactory<DebugStat, UxmlTraits> { }

        new public class UxmlTraits : VisualElement.UxmlTraits
        {
            UxmlStringAttributeDescription nameAttr = new UxmlStringAttributeDescription { name = "Name" };
            UxmlStringAttributeDescription valueAttr = new UxmlStringAttributeDescription { name = "Value" };

            public override void Init(VisualElement ve, IUxmlAttributes bag, CreationContext cc)
            {
                base.Init(ve, bag, cc);

                DebugStat debugStat = (DebugStat)ve;
                // The colon is added again here because this replaces the text the constructor
                // set.
                debugStat.nameLabel.text = nameAttr.GetValueFromBag(bag, cc) + ": ";
                debugStat.valueLabel.text = valueAttr.GetValueFromBag(bag, cc);
            }
        }
    }
}
