/*
 * Registers the dialogue scene manager in the Zenject container as one eagerly created
 * IDialoguesSceneManager, passing it the serialized save reference as a constructor argument.
 */
using ElleLia.Core.Save.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Dialogues.Logic
{
    [CreateAssetMenu(menuName = "Installers/Dialogues/Dialogues Scene Installer", fileName = "Dialogues_Scene_Installer")]
    public class DialoguesSceneInstaller : ScriptableObjectInstaller<DialoguesSceneInstaller>
    {
        [SerializeReference] private SaveContainerElementRefSO _saveRef;
        
        public override void InstallBindings()
        {
            Container.Bind<IDialoguesSceneManager>().To<DialoguesSceneManager>().AsSingle().WithArguments(_saveRef).NonLazy();
        }
    }
}
