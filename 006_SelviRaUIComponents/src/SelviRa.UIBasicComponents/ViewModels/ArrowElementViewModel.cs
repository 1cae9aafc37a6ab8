/*
 * View-model for an arrow element that can be rotated and moved at run time by bound variables.
 * The on-screen Position is an origin point offset by PosX and PosY. The origin is captured the
 * first time a position is computed. AngleVariable, PosXVariable and PosYVariable go through
 * TrySetPropRedoUndo. Assigning one of them a non-null variable applies that variable's current
 * value at once. SynchronousData applies later values that arrive with a matching Guid.
 */
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Model.Attributes;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    

    public class ArrowElementViewModel : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        /// <summary>
        /// Loaded once per type in the static constructor and shared by every instance. Each
        /// constructor only looks up its two templates by key.
        /// </summary>
        private static ResourceDictionary templateDic;

        /// <summary>
        /// Becomes true once originPoint has been captured from Position. After that,
        /// RefreshPosition no longer overwrites the origin.
        /// </summary>
        private bool isLoaded = false;

        static ArrowElementViewModel()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// Base position that PosX and PosY are added to. It holds (-1,-1) until the first refresh
        /// or synchronization copies Position into it.
        /// </summary>
        private Point originPoint = new Point(-1, -1);
        /// <summary>
        /// Last Position written by RefreshPosition. SynchronousData compares it with the current
        /// Position to tell whether the element was moved by other code since then.
        /// </summary>
        private Point lastedUpdatePoint = new Point(-1, -1);
        public ArrowElementViewModel()
        {
            // A resource that is not a ControlTemplate yields null through the as cast.
            ViewTemplate = templateDic["ArrowElementViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["ArrowElementSettingTemplate"] as ControlTemplate;
            Width = 15;
            Height = 50;
            ComponentStyle = ComponentViewStyle.General;
            
            IsResize = false;
        }

        private double _PosX;
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public double PosX
        {
            get
            {
                return _PosX;
            }
            set
            {
                SetProperty<double>(ref _PosX, value);
            }
        }

        private double _PosY;
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public double PosY
        {
            get
            {
                return _PosY;
            }
            set
            {
                SetProperty<double>(ref _PosY, value);
            }
        }
        private int __LineLength = 20;
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public int LineLength
        {
            get
            {
                return __LineLength;
            }
            set
            {
                SetProperty<int>(ref __LineLength, value);
            }
        }

        private VariableInfoModel _AngleVariable;
        public VariableInfoModel AngleVariable
        {
            get
            {
                return _AngleVariable;
            }
            set
            {
                // The side effects run only when TrySetPropRedoUndo reports that the value was
                // taken. double.Parse throws if VariableValue is not a number the current culture
                // accepts. Setting null clears the binding but keeps the last Angle.
                if (this.TrySetPropRedoUndo("AngleVariable", () => { _AngleVariable = value; }, value, _AngleVariable))
                {
                    if(value!=null)
                    {
                        Angle = double.Parse(value.VariableValue);
                        RaisePropertyChanged("Angle");
                    }
                    RaisePropertyChanged();
                }
            }
        }

        private VariableInfoModel _PosXVariable;
        public VariableInfoModel PosXVariable
        {
            get
            {
                return _PosXVariable;
            }
            set
            {
                if (this.TrySetPropRedoUndo("PosXVariable", () => { _PosXVariable = value; }, value, _PosXVariable))
                {
                    if (value != null)
                    {
                        // Unlike Angle, a new X value also repositions the element straight away
                        // through RefreshPosition.
                        PosX = double.Parse(value.VariableValue);
                        RaisePropertyChanged("PosX");
                        RefreshPosition();
                    }
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Y is subtracted, so a positive PosY moves the element up on screen. Example: origin
        /// (100,200) with PosX 30 and PosY 10 gives Position (130,190), and that point is stored as
        /// lastedUpdatePoint.
        /// </summary>
        public void RefreshPosition()
        {
            if (!isLoaded)
            {
                originPoint = Position;
                isLoaded = true;
            }
            Position = new Point(originPoint.X + PosX, originPoint.Y - PosY);
            lastedUpdatePoint = Position;
        }

        private VariableInfoModel _PosYVariable;
        public VariableInfoModel PosYVariable
        {
            get
            {
                return _PosYVariable;
            }
            set
            {
                if (this.TrySetPropRedoUndo("PosYVariable", () => { _PosYVariable = value; }, value, _PosYVariable))
                {
                    if (value != null)
                    {
                        PosY = double.Parse(value.VariableValue);
                        RaisePropertyChanged("PosY");
                        RefreshPosition();
                    }
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// When Position no longer equals lastedUpdatePoint, the element is assumed to have been
        /// moved elsewhere, and the new spot becomes the origin for later offsets. This has to run
        /// before the checks below, which call RefreshPosition. Each variable is tested on its own,
        /// so one Guid that matches several of them updates all of them. The value is then passed
        /// on to the base implementation.
        /// </summary>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            if (!isLoaded)
            {
                originPoint = Position;
                isLoaded = true;
            }
            else if(!lastedUpdatePoint.Equals(Position))
            {
                originPoint = Position;
            }
            if (PosXVariable != null && PosXVariable.Guid == DataModel.Guid)
            {
                PosX = double.Parse(DataModel.Value);
                RefreshPosition();
            }

            if (PosYVariable != null && PosYVariable.Guid==DataModel.Guid)
            {
                PosY= double.Parse(DataModel.Value);
                RefreshPosition();
            }

            if (AngleVariable != null && AngleVariable.Guid == DataModel.Guid)
            {
                // Unlike the X and Y branches, a new angle does not call RefreshPosition.
                Angle = double.Parse(DataModel.Value);
            }
            return base.SynchronousData(DataModel);
        }

    }
}
