/*
 * Assembles a character from separately instantiated prefabs (head, shared body, bag, bottle and
 * towel) placed under one root, then wires look-at, animation, bone-following and part-renderer
 * links between them. A single instance is kept through Awake and GetInstance, which builds a host
 * GameObject on demand. The database overload picks the body prefab by handedness and hands
 * everything to the prefab overload. With a parent CharacterStatus the parts go under that object
 * and its animation controller is set up; without one, a fresh root gets a CharacterAnimation
 * component. The root transform is returned.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour {
  public static CharacterManager Instance { get; private set; }

  void Awake(){
    // A later copy destroys its whole GameObject, not just this component, and the first instance
    // stays registered.
    if(Instance != null) {
      Destroy(gameObject);
      return;
    }
    Instance = this;
  }

  public static CharacterManager GetInstance(){
    if (Instance != null) {
      return Instance;
    }
    // AddComponent runs Awake on the new component while Instance is still null, so Awake keeps it
    // rather than destroying it.
    GameObject instanceObject = new GameObject();
    instanceObject.name = "CharacterManager";
    Instance = instanceObject.AddComponent<CharacterManager>();
    return Instance;
  }

  public Transform CreateNewCharacter(
    CharacterDatabase databaseReference,
    int selectedCharacterID,
    bool isDefaultTextureSet,
    CharacterStatus parentCharacterStatus = null) {
    Transform newCharacterTransform = null;
    // Character data comes from the database singleton, while the prefab references come from
    // databaseReference.
    CharacterData newCharacterData = CharacterDatabase.Instance.GetCharacterDataByID(selectedCharacterID);
    Transform characterTransform = null;

    Object characterSharedBodyRef = null;
    // A handedness outside these two cases leaves the body reference null, so nothing is
    // instantiated and null is returned.
    switch(newCharacterData.characterHandednessType){
    case CharacterDatabase.HandednessType.LEFT_HANDED:
      characterSharedBodyRef = databaseReference.GetCharacterSharedLeftBodyRef();
      break;
    case CharacterDatabase.HandednessType.RIGHT_HANDED:
      characterSharedBodyRef = databaseReference.GetCharacterSharedRightBodyRef();
      break;
    }

    if (characterSharedBodyRef != null) {
      newCharacterTransform = CreateNewCharacter(
        newCharacterData,
        characterSharedBodyRef,
        databaseReference.GetCharacterSharedBagRef(),
        databaseReference.GetCharacterSharedBottleRef(),
        databaseReference.GetCharacterSharedTowelRef(),
        isDefaultTextureSet,
        parentCharacterStatus
      );
    }
    
    return newCharacterTransform;
  }

  public Transform CreateNewCharacter(
    CharacterData newCharacterData,
    Object sharedBodyRef,
    Object sharedBagRef,
    Object sharedBottleRef,
    Object sharedTowelRef,
    bool isDefaultTextureSet,
    CharacterStatus parentCharacterStatus = null) {

    // Each reference is cast to GameObject, so all five must be GameObject prefabs.
    Transform characterHeadTransform = ((GameObject) Instantiate(newCharacterData.GetCharacterHeadRef())).transform;
    Transform characterBodyTransform = ((GameObject) Instantiate(sharedBodyRef)).transform;
    Transform characterBagTransform = ((GameObject) Instantiate(sharedBagRef)).transform;
    Transform characterBottleTransform = ((GameObject) Instantiate(sharedBottleRef)).transform;
    Transform characterTowelTransform = ((GameObject) Instantiate(sharedTowelRef)).transform;

    LookAtTarget characterLookAtTargetComponent = null;

    Transform characterRootTransform = null;

    if (parentCharacterStatus == null) {
      GameObject newCharacterGameObject = new GameObject();
      newCharacterGameObject.name = "NewCharacter";
      characterRootTransform = newCharacterGameObject.transform;
    }
    else {
      characterRootTransform = parentCharacterStatus.transform;
    }

    // Every part is reset to the root's origin with no local rotation, so the parts line up only
    // if their prefabs share one pivot.
    AttachToParentTransform(characterHeadTransform, characterRootTransform);
    AttachToParentTransform(characterBodyTransform, characterRootTransform);
    AttachToParentTransform(characterBagTransform, characterRootTransform);
    AttachToParentTransform(characterBottleTransform, characterRootTransform);
    AttachToParentTransform(characterTowelTransform, characterRootTransform);

    // Without a GameManager the look-at component stays null, and that null is what reaches
    // SetupAnimationController below.
    if (GameManager.Instance) {
      characterLookAtTargetComponent = characterHeadTransform.GetComponentInChildren<LookAtTarget>();
      if (characterLookAtTargetComponent) {
        characterLookAtTargetComponent.targetObject = GameManager.Instance.ballObject.transform;
      }
      else {
        Debug.LogWarning("Character don't have LookAtTarget script!!");
      }
    }

    // A standalone root drives all five Animation components, whereas a parent's controller
    // receives only head and body plus the look-at.
    if (parentCharacterStatus == null) {
      CharacterAnimation characterAnimationComponent = characterRootTransform.gameObject.AddComponent<CharacterAnimation>();
      characterAnimationComponent.headAnimationRef = characterHeadTransform.animation;
      characterAnimationComponent.bodyAnimationRef = characterBodyTransform.animation;
      characterAnimationComponent.bagAnimationRef = characterBagTransform.animation;
      characterAnimationComponent.bottleAnimationRef = characterBottleTransform.animation;
      characterAnimationComponent.towelAnimationRef = characterTowelTransform.animation;
    }
    else {
      parentCharacterStatus.IsLeftHanded = newCharacterData.characterHandednessType == CharacterDatabase.HandednessType.LEFT_HANDED;

      parentCharacterStatus.SetupAnimationController(
        characterHeadTransform.animation,
        characterBodyTransform.animation,
        characterLookAtTargetComponent
      );
      parentCharacterStatus.AnimationControllerComponent.SetMatchWinAnimationName(newCharacterData.winningAnimationName);

      // An action pack is loaded only when one is equipped for this character ID.
      ActionPackData actionPackData = DataManager.Instance.GetEquippedActionPackData(newCharacterData.GetCharacterID());
      if (actionPackData != null) {
        parentCharacterStatus.AnimationControllerComponent.LoadActionPack(actionPackData);
      }
    }

    // These components exist only if the root already carries them, which a fresh "NewCharacter"
    // object does not. When present, they make the head's "shoulder" bone follow the body's.
    CopyPosition characterCopyPositionComponent = characterRootTransform.GetComponent<CopyPosition>();
    CopyRotation characterCopyRotationComponent = characterRootTransform.GetComponent<CopyRotation>();
    // FindChildByName returns null when a bone is missing, and that null is assigned without a
    // check.
    Transform bodyRotatedBonePoint = FindChildByName(characterBodyTransform, "shoulder");
    Transform headRotatedBonePoint = FindChildByName(characterHeadTransform, "shoulder");
    if (characterCopyPositionComponent != null) {
      characterCopyPositionComponent.source = bodyRotatedBonePoint;
      characterCopyPositionComponent.target = headRotatedBonePoint;
    }
    if (characterCopyRotationComponent != null) {
      characterCopyRotationComponent.source = bodyRotatedBonePoint;
      characterCopyRotationComponent.target = headRotatedBonePoint;
    }

    // The bag prefab's own CopyPosition makes its "bag_joint1" bone follow the body's "left_arm"
    // bone.
    characterCopyPositionComponent = characterBagTransform.GetComponent<CopyPosition>();
    bodyRotatedBonePoint = FindChildByName(characterBodyTransform, "left_arm");
    Transform bagRotatedBonePoint = FindChildByName(characterBagTransform, "bag_joint1");
    if (characterCopyPositionComponent != null) {
      characterCopyPositionComponent.source = bodyRotatedBonePoint;
      characterCopyPositionComponent.target = bagRotatedBonePoint;
    }

    // The body prefab must carry a CharacterPartController and the bag a Bag component, because
    // both are used without null checks.
    CharacterPartController characterPartControllerComponent =
      characterBodyTransform.GetComponent<CharacterPartController>();

    Bag bagComponent = characterBagTransform.GetComponentInChildren<Bag>();
    bagComponent.SetBagType(newCharacterData.characterBagType);
    characterPartControllerComponent.AddPartRenderer(
      CharacterPartController.CharacterPart.Bag,
      bagComponent.GetBagMeshRenderer()
    );

    characterPartControllerComponent.AddPartRenderer(
      CharacterPartController.CharacterPart.Bottle,
      characterBottleTransform.GetComponentInChildren<SkinnedMeshRenderer>()
    );

    characterPartControllerComponent.AddPartRenderer(
      CharacterPartController.CharacterPart.Towel,
      characterTowelTransform.GetComponentInChildren<SkinnedMeshRenderer>()
    );

    CharacterPartController.CharacterPartData partData;
    // Default parts come from the character data; otherwise the equipped parts are fetched for
    // this character ID.
    if (isDefaultTextureSet) {
      partData = newCharacterData.defaultPartDataList;
    }
    else {
      partData = DataManager.Instance.GetCharacterEquippedPartData(newCharacterData.GetCharacterID(), null);
    }
    // The bag is marked shown in the part data before the update and then hidden on the controller
    // afterward, so it is refreshed with the other parts but ends up invisible.
    partData.ShowParts(CharacterPartController.CharacterPart.Bag);
    characterPartControllerComponent.UpdateAllParts(partData, false);
    characterPartControllerComponent.HideParts(CharacterPartController.CharacterPart.Bag);

    return characterRootTransform;
  }

  private void AttachToParentTransform(Transform targetTransform, Transform parentTransform) {
    // Setting parent keeps world placement, so the local reset that follows is what snaps the part
    // onto the parent.
    targetTransform.parent = parentTransform;
    targetTransform.localPosition = Vector3.zero;
    targetTransform.localRotation = Quaternion.identity;
  }

  private Transform FindChildByName(Transform parentTransform, string name) {
    // Passing true includes inactive children. The search also covers parentTransform itself and
    // returns the first match in hierarchy order, or null when no name matches.
    Transform[] childList = parentTransform.GetComponentsInChildren<Transform>(true);
    foreach (Transform child in childList) {
      if (child.name == name) {
        return child;
      }
    }
    return null;
  }
}
