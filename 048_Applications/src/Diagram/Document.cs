using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

using Jalvirio.Diagramer.Branding;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Application.Diagram.Targets;
using Jalvirio.Diagramer.Application.Properties;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram
{
    /// <summary>
    /// Reprezentuje dokument.
    /// </summary>
    [Serializable]
    public class Document :  GlobalizedDocumentBase, IDocument, ICloneable, IEquatable<IDocument>, ISerializable
    {
        /// <summary>
        /// Pořadí zobrazení vlastností dokumentu.
        /// </summary>
        private enum DisplayOrderKeys
        {
            /// <summary>
            /// Nazev dokumentu
            /// <see cref="Name"/>
            /// </summary>
            Name = 0,

            /// <summary>
            /// Nazev zarizeni 
            /// <see cref="Device"/>
            /// </summary>
            Device = 1,

            /// <summary>
            /// Cislo skupiny
            /// <see cref="GroupNumber"/>
            /// </summary>
            GroupNumber = 2,

            /// <summary>
            /// Sirka diagramu
            /// <see cref="Width"/>
            /// </summary>
            Width = 3,

            /// <summary>
            /// Vyska diagramu
            /// <see cref="Height"/>
            /// </summary>
            Height = 4,

            /// <summary>
            /// Retezec reprezentujci obrazek pozadi diagramu
            /// <see cref="BackgroundImagePath"/>
            /// </summary>
            BackgroundImagePath = 5,

            /// <summary>
            /// Flag reprezentujci vdimost horizontalnich guidelines
            /// <see cref="AreHorizontalGuidelinesVisible"/>
            /// </summary>
            AreHorizontalGuidelinesVisible = 6,

            /// <summary>
            /// Flag reprezentujci vdimost border stylu
            /// <see cref="IsBorderVisible"/>
            /// </summary>
            IsBorderVisible = 7,

            /// <summary>
            /// Bez řazení.
            /// </summary>
            None = int.MaxValue
        }

        /// <summary>
        /// Událost, která je vyvolána při změně vlastnosti dokumentu.
        /// </summary>
        public event EventHandler<DocumentPropertyChangeArgs> OnDocumentPropertyChangeEvent;

        #region Locks
        /// <summary>
        /// Zámek na are horizontal guidelines
        /// </summary>
        private readonly string AreHorizontalGuidelinesVisibleLock = "AreHorizontalGuidelinesVisibleLock";
        /// <summary>
        /// Zámek na is border style visible.
        /// </summary>
        private readonly string IsBorderStyleVisibleLock = "IsBorderStyleVisibleLock";
        #endregion

        // Jsou viditelné horizontální guide line.
        private bool areHorizontalGuidelinesVisible;

        // Je viditelný border style daného diagramu.
        private bool isBorderStyleVisible;

        // Probíhá updatování.
        private bool isUpdating;

        #region Constructors
        /// <summary>
        /// Inicializuje třídu <see cref="Document"/>.
        /// </summary>
        public Document(ITarget target, IModel model)
        {
            Target = target;
            Model = model;

            AreHorizontalGuidelinesVisible = true;
        }

        /// <summary>
        /// Inicializuje třídu <see cref="Document"/>.
        /// </summary>
        /// <param name="orig"> Original</param>
        protected Document(Document orig)
        {
            Target = orig.Target;
            Model = orig.Model;
            IsBorderVisible = orig.IsBorderVisible;
            AreHorizontalGuidelinesVisible = orig.AreHorizontalGuidelinesVisible;
            GroupNumber = orig.GroupNumber;
        }

        /// <summary>
        /// Inicializuje třídu za pomocí SerializationInfo
        /// </summary>
        /// <param name="info">info o serializaci</param>
        /// <param name="context">kontext ke streamu</param>
        public Document(SerializationInfo info, StreamingContext context)
        {
            var target = (TargetKeys)info.GetValue("TargetKey", typeof(int));
            switch (target) {
                case TargetKeys.RSG40:
                    Target = (TargetRSG40)info.GetValue("Target", typeof(TargetRSG40));
                    break;
                case TargetKeys.RSG45:
                case TargetKeys.RSG45Touch:
                    Target = (TargetRSG45)info.GetValue("Target", typeof(TargetRSG45));
                    break;
                default:
                    Target = null;
                    break;
            }

            Name = (string)info.GetValue("Name", typeof(string));
            BackgroundImagePath = (string)info.GetValue("BackgroundImagePath", typeof(string));
            IsBorderVisible = (bool)info.GetValue("IsBorderVisible", typeof(bool));
            AreHorizontalGuidelinesVisible = (bool)info.GetValue("AreHorizontalGuidelinesVisible", typeof(bool));
            GroupNumber = (int)info.GetValue("GroupNumber", typeof(int));
        }
        #endregion

        #region Events
        /// <summary>
        /// Provede vyvolání události OnDocumentPropertyChangeEvent.
        /// </summary>
        /// <param name="args">Parametry na které má být událost vyvolána.</param>
        private void FireOnProperyChangedEvent(DocumentPropertyChangeArgs args)
        {
            if (isUpdating) {
                return;
            }

            var handler = OnDocumentPropertyChangeEvent;
            if (handler != null) {
                handler(null, args);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Jsou viditelné horizonatální guide lines.
        /// </summary>
        [TypeConverter(typeof(PropertyGridBooleanConverter))]
        [GlobalizedProperty("DocumentAreHorizontalGuidelinesVisibleName", "DocumentAreHorizontalGuidelinesVisibleDescription", "DocumentToolCategory", (int)DisplayOrderKeys.AreHorizontalGuidelinesVisible)]
        public bool AreHorizontalGuidelinesVisible
        {
            get
            {
                return areHorizontalGuidelinesVisible;
            }

            set
            {
                lock (AreHorizontalGuidelinesVisibleLock) {
                    areHorizontalGuidelinesVisible = value;
                    FireOnProperyChangedEvent(new DocumentPropertyChangeArgs(DocumentPropertyChangeKeys.GuidelineVisibility, value));
                }
            }
        }

        /// <summary>
        /// Je viditelný border style.
        /// </summary>
        [TypeConverter(typeof(PropertyGridBooleanConverter))]
        [GlobalizedProperty("DocumentIsBorderVisibleName", "DocumentIsBorderVisibleDescription", "DocumentToolCategory", (int)DisplayOrderKeys.IsBorderVisible)]
        public bool IsBorderVisible
        {
            get
            {
                return isBorderStyleVisible;
            }

            set
            {
                lock (IsBorderStyleVisibleLock) {
                    isBorderStyleVisible = value;
                    FireOnProperyChangedEvent(new DocumentPropertyChangeArgs(DocumentPropertyChangeKeys.BorderVisibility, value));
                }
            }
        }

        /// <summary>
        /// Target zarizeni.
        /// </summary>
        [Browsable(false)]
        public ITarget Target
        {
            get;
            set;
        }

        /// <summary>
        /// Model, ktery je v dokumentu zobrazen.
        /// </summary>
        [Browsable(false)]
        public IModel Model
        {
            get;
            private set;
        }

        /// <summary>
        /// Šířka dokumentu
        /// Hodnota je v pixelech a je čtena
        /// ze settingů.
        /// </summary>
        [GlobalizedProperty("DocumentWidthName", "DocumentWidthDescription", "DocumentCommonCategory", (int)DisplayOrderKeys.Width)]
        public int Width
        {
            get
            {
                if (Target == null) {
                    return Settings.Default.DiagramDefaultWidth;
                }

                return Target.Width;
            }
        }

        /// <summary>
        /// Výška dokumentu
        /// Hodnota je v pixelech a je čtena
        /// ze settingů.
        /// </summary>
        [GlobalizedProperty("DocumentHeightName", "DocumentHeightDescription", "DocumentCommonCategory", (int)DisplayOrderKeys.Height)]
        public int Height
        {
            get
            {
                if (Target == null) {
                    return Settings.Default.DiagramDefaultHeight;
                }

                return Target.Height;
            }
        }

        /// <summary>
        /// Název dokumentu, resp. Target()
        /// </summary>
        [GlobalizedProperty("DocumentNameName", "DocumentNameDescription", "DocumentCommonCategory", (int)DisplayOrderKeys.Name)]
        public string Name
        {
            get
            {
                if (Target == null) {
                    return Strings.DocumentDefaultName;
                }

                return Target.Name;
            }

            set
            {
                if (Target != null) {
                    ((TargetBase)Target).Name = value;
                    FireOnProperyChangedEvent(new DocumentPropertyChangeArgs(DocumentPropertyChangeKeys.Name, value));
                }
            }
        }

        /// <summary>
        /// Název zařízení pro daný dokument.
        /// </summary>
        [GlobalizedProperty("DocumentDeviceTypeName", "DocumentDeviceTypeDescription", "DocumentCommonCategory", (int)DisplayOrderKeys.Device)]
        public string Device
        {
            get
            {
                if (Target == null) {
                    return Strings.TargetUnknown;
                }

                switch (Target.Target) {
                    case TargetKeys.RSG40:
                        return Brandix.TargetRSG40Name;

                    case TargetKeys.RSG45:
                        return Brandix.TargetRSG45Name;

                    case TargetKeys.RSG45Touch:
                        return Brandix.TargetRSG45TouchName;

                    default:
                        return Strings.TargetUnknown;
                }
            }
        }

        /// <summary>
        /// Cesta k obrázku, použit jako pozadí.
        /// </summary>
        [Editor(typeof(DocumentImagePropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("DocumentBackgroundImagePathName", "DocumentBackgroundImagePathDescription", "DocumentCommonCategory", (int)DisplayOrderKeys.BackgroundImagePath)]
        public string BackgroundImagePath
        {
            get
            {
                if (!IsBackgroundImageValid) {
                    return Strings.DocumentBackgroundImageUnknown;
                }

                return Target.ImageFilePath;
            }

            set
            {
                if (Target != null) {
                    bool differ = (Target.ImageFilePath != null && !Target.ImageFilePath.Equals(value)) || (Target.ImageFilePath == null && value != null);
                    Target.ImageFilePath = value;

                    if (differ) {
                        FireOnProperyChangedEvent(new DocumentPropertyChangeArgs(DocumentPropertyChangeKeys.BackgroundImage, value));
                    }
                }
            }
        }

        /// <summary>
        /// Je obrázek pozadí validní?
        /// </summary>
        [Browsable(false)]
        public bool IsBackgroundImageValid
        {
            get
            {
                return Target != null && !string.IsNullOrEmpty(Target.ImageFilePath) && !Target.ImageFilePath.Equals(Strings.DocumentBackgroundImageUnknown) && File.Exists(Target.ImageFilePath);
            }
        }

        /// <summary>
        /// Doménový blok.
        /// Pokud se zadaná hodnota nachazi ve validnim rozmezi, je uložena.
        /// </summary>
        [GroupNumberParam(1, 2, 3, 4, 5, 6, 7, 8, 9, 10)]
        [GlobalizedProperty("DocumentGroupNumberName", "DocumentGroupNumberDescription", "DocumentCommonCategory", (int)DisplayOrderKeys.GroupNumber)]
        [TypeConverter(typeof(PropertyGridGroupNumberConverter))]
        public int GroupNumber {
            get
            {
                if (Target == null) {
                    return 1;
                }

                return Target.GroupNumber;
            }

            set
            {
                if (Target != null) {
                    Target.GroupNumber = value;
                }
            }
        }
        #endregion

        #region Method from IDocument
        /// <summary>
        /// Porovnání, zda se dva dokumenty rovnají.
        /// Přirozeně znamená, že ukazují na stejný
        /// target.
        /// </summary>
        /// <param name="other">Druhý dokument.</param>
        /// <returns>True v případě, že ano. Jinak false.</returns>
        public bool Equals(IDocument other)
        {
            if (other == null || Target == null) {
                return false;
            }

            return Target == other.Target;
        }

        /// <summary>
        /// Vytvoří kopii dokumentu.
        /// </summary>
        /// <returns>Objekt class Document</returns>
        public object Clone()
        {
            return new Document(this);
        }
        #endregion

        /// <summary>
        /// Ukládá data do SerializationInfo, pro deserializaci.
        /// </summary>
        /// <param name="info">Umístění, reprezentující uložení dat</param>
        /// <param name="context">Kontext streamu</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Je null hodnota.
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            // Ulož classu pro serializaci Targetu a toutéž.
            if (Target != null) {
                info.AddValue("TargetKey", (int)Target.Target);
                info.AddValue("Target", Target);
            } else {
                info.AddValue("TargetKey", (int) TargetKeys.None);
            }

            // Ulož všechny properties.
            info.AddValue("Name", Name);
            info.AddValue("BackgroundImagePath", BackgroundImagePath);
            info.AddValue("IsBorderVisible", IsBorderVisible);
            info.AddValue("AreHorizontalGuidelinesVisible", AreHorizontalGuidelinesVisible);
            info.AddValue("GroupNumber", GroupNumber);
        }
    }
}
