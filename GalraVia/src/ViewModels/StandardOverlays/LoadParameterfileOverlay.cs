/*
 * Builds and shows the overlay that confirms loading a parameter file into the current one.
 * GetParameterFileContents decides which parts are offered, from the current file's program mode
 * and from the parameters and error reactions in the file being loaded. The constructor takes that
 * list with both files and the program mode, and renders both modes as translated text. Confirm
 * hands the list to the caller's action and closes; cancel only closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.ViewModels.StandardOverlays
{
    public class LoadParameterfileOverlay : OverlayViewModel<object>
    {
        public Action<List<LoadParameterFileSettings>> OkAction { get; private set; }
        public ParameterFile LoadingParameterFile { get; private set; }
        public ParameterFile CurrentParameterFile { get; private set; }
        /// <summary>
        /// Starts empty, but the constructor replaces it with the list it receives.
        /// </summary>
        public List<LoadParameterFileSettings> ParameterFileContents { get; private set; } = new List<LoadParameterFileSettings>();
        public ProgramMode CurrentGalraViaMode { get; set; }
        public string GalraViaMode { get; set; }
        public string ParameterFileMode { get; set; }

        public static ICommand ConfirmCommand => GetResource<ICommand>();

        public static ICommand CancelCommand => GetResource<ICommand>();

        public LoadParameterfileOverlay(Action<List<LoadParameterFileSettings>> okAction, ParameterFile loadingParameterFile, ParameterFile currentParameterFile, List<LoadParameterFileSettings> parameterFileContents, ProgramMode programMode)
            : base(null)
        {
            var translate = Translation.Engine;

            OkAction = okAction;
            LoadingParameterFile = loadingParameterFile;
            CurrentParameterFile = currentParameterFile;
            CurrentGalraViaMode = programMode;
            // Uses the current file's customer area id, or 0 when it is null, together with the
            // running program mode passed in rather than the current file's own mode.
            GalraViaMode = GetProgramModeTranslation(programMode, currentParameterFile.CustomerAreaId.GetValueOrDefault(), translate);
            ParameterFileMode = GetProgramModeTranslation(loadingParameterFile.ProgramMode, loadingParameterFile.CustomerAreaId.GetValueOrDefault(), translate);
            ParameterFileContents = parameterFileContents;

            CommandHandler.Register(ConfirmCommand, OkClicked);
            CommandHandler.Register(CancelCommand, CancelClicked);
        }

        /// <summary>
        /// The parameters entry is always first. Any others follow in a fixed order: production id,
        /// identification, password, error reactions, production error reactions.
        /// </summary>
        public static List<LoadParameterFileSettings> GetParameterFileContents(ParameterFile loadingParameterFile, ParameterFile currentParameterFile)
        {
            var parameterFileComponents = new List<LoadParameterFileSettings>();
            var parameters = loadingParameterFile.FileDataParameter;

            parameterFileComponents.Add(new LoadParameterFileSettings(ParameterFileDataEnum.Parameters, Translation.Engine.TranslateEnum(ParameterFileDataEnum.Parameters)));

            // Nullable equality treats two null customer area ids as equal, so that case also
            // qualifies.
            if (currentParameterFile.ProgramMode == ProgramMode.Customer &&
                currentParameterFile.CustomerAreaId == loadingParameterFile.CustomerAreaId)
            {
                // A current-file parameter counts only if its Name is a key in the loading file's
                // FileDataParameter and it carries the flag checked here; one such parameter is
                // enough.
                if (currentParameterFile.Parameters.Any(x =>
                    parameters.Keys.Any(y => y == x.Name) &&
                    x.GalraViaSaveProdCustomFile))
                {
                    parameterFileComponents.Add(new LoadParameterFileSettings(ParameterFileDataEnum.ProductionId, Translation.Engine.TranslateEnum(ParameterFileDataEnum.ProductionId), loadingParameterFile.CustomerAreaId.GetValueOrDefault()));
                }
            }

            // The identification and password checks are independent, so in production mode either
            // entry, both or neither may be added.
            if (currentParameterFile.ProgramMode == ProgramMode.Production)
            {
                if (currentParameterFile.Parameters.Any(x =>
                    parameters.Keys.Any(y => y == x.Name) && x.GalraViaSaveIdentFile))
                {
                    parameterFileComponents.Add(new LoadParameterFileSettings(ParameterFileDataEnum.Identification, Translation.Engine.TranslateEnum(ParameterFileDataEnum.Identification)));
                }

                if (currentParameterFile.Parameters.Any(x => parameters.Keys.Any(y => y == x.Name) && x.SaveToProductionFile))
                {
                    parameterFileComponents.Add(new LoadParameterFileSettings(ParameterFileDataEnum.UserSupervisorMasterPassword, Translation.Engine.TranslateEnum(ParameterFileDataEnum.UserSupervisorMasterPassword)));
                }
            }

            // Added in any mode once the loading file has at least one error reaction.
            if (loadingParameterFile.FileErrorReactions.Count > 0)
            {
                parameterFileComponents.Add(new LoadParameterFileSettings(ParameterFileDataEnum.Errorreactions, Translation.Engine.TranslateEnum(ParameterFileDataEnum.Errorreactions)));
            }

            // Example: a production-mode current file, and a loading file with two error
            // reactions, one production error reaction and no flagged shared parameters, gives
            // Parameters, Errorreactions and ProductionErrorReactions.
            if (currentParameterFile.ProgramMode == ProgramMode.Production)
            {
                if (loadingParameterFile.FileProductionErrorReactions.Count > 0)
                {
                    parameterFileComponents.Add(new LoadParameterFileSettings(ParameterFileDataEnum.ProductionErrorReactions, Translation.Engine.TranslateEnum(ParameterFileDataEnum.ProductionErrorReactions)));
                }
            }

            return parameterFileComponents;
        }

        private void CancelClicked()
        {
            OnCloseRequested();
        }

        public void OkClicked()
        {
            // The list passed on is the instance given to the constructor, so changes to its
            // entries since then reach the caller; OkAction must not be null.
            OkAction.Invoke(ParameterFileContents);
            OnCloseRequested();
        }

        /// <summary>
        /// VSetterUser and User share the user text, Customer fills customerId into its format
        /// string, a null mode gives the unknown text, and any other mode leaves the result empty.
        /// </summary>
        private string GetProgramModeTranslation(ProgramMode? programMode, long customerId, ITranslationEngine translator)
        {
            var programModeString = string.Empty;
            if (programMode != null)
            {
                switch (programMode)
                {
                    case ProgramMode.VSetterUser:
                    case ProgramMode.User:
                        programModeString = translator.TranslateString("ParameterFileProgramModeUser");
                        break;
                    case ProgramMode.Production:
                        programModeString = translator.TranslateString("ParameterFileProgramModeProduction");
                        break;
                    case ProgramMode.Customer:
                        programModeString = string.Format(translator.TranslateString("ParameterFileProgramModeCustomer"), customerId);
                        break;

                }
            }
            else
            {
                programModeString = string.Format(translator.TranslateString("ParameterFileProgramModeUnknown"));
            }

            return programModeString;
        }
    }
}
