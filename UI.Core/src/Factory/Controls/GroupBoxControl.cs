/*
 * Holds a titled group of child controls, with a localization key derived from its header and a
 * command that starts a process for a given URL. Header, orientation and wiki URL are fixed at
 * construction, and the Controls collection starts empty but can be replaced as a whole. It can
 * also return the first child that allows IO scan.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using UI.Core.Localization;
using Configuration.Generator.Conventions;
using Jalterex.WPF.Base;

namespace UI.Core.Factory.Controls
{
    public class GroupBoxControl : ControlBase, ILocalizable
    {
        private ObservableCollection<ControlBase> _controls;

        public GroupBoxControl(string header, Orientation orientation, string wikiUrl)
        {
            Header = header;
            Orientation = orientation;
            Controls = new ObservableCollection<ControlBase>();
            WikiUrl = wikiUrl;
            NavigateToUrl = new RelayCommand<string>(OnNavigateToUrl);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.GroupBox;

        public ObservableCollection<ControlBase> Controls
        {
            get => _controls;
            set => SetProperty(ref _controls, value);
        }

        public RelayCommand<string> NavigateToUrl { get; }
        public string Header { get; }
        public Orientation Orientation { get; }
        public string WikiUrl { get; }

        public string PropertyId { get; private set; }

        /// <summary>
        /// Lowercases the header and turns "/" and spaces into "_", so the header "Inputs/Outputs
        /// Main" gives "group.inputs_outputs_main". A null header throws here.
        /// </summary>
        public string LocalizationKey => "group." + Header.ToLowerInvariant().Replace("/", "_").Replace(" ", "_");

        public string TooltipLocalizationKey => LocalizationKey + ".tooltip";

        public string UnlocalizedValue => Header;

        public object[] Params { get; private set; }

        /// <summary>
        /// Any exception from Process.Start is caught and dropped, so a URL that cannot be opened
        /// does nothing.
        /// </summary>
        private void OnNavigateToUrl(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Returns the first child whose AllowIoScan is true, or null when no child has it or
        /// Controls is empty.
        /// </summary>
        public ControlBase GetAllowedIoScanControl()
        {
            return this.Controls.FirstOrDefault(x => x.AllowIoScan);
        }
    }
}
