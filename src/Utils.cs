/*
 * Static helpers for building the character's assets: display clones, sprites, skin definitions,
 * hitboxes, registered effects and materials. Most of them read or clone existing game content and
 * then adjust the copy. That content includes the HGStandard shader, loaded through Addressables,
 * and the Commando body's first renderer material, loaded through LegacyResourcesAPI. Lookups by
 * name scan every loaded object, including inactive ones, and return the first match or null.
 */
using Shader = UnityEngine.Shader;
using Addressable = UnityEngine.AddressableAssets.Addressables;
using System.Collections.Generic;
using RoR2.Projectile;
using RoR2.ExpansionManagement;
using Path = System.IO.Path;
using R2API;
using RoR2;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using LegacyResourcesAPI = RoR2.LegacyResourcesAPI;
using UnityEngine.Networking;
using RoR2.ContentManagement;

namespace Yuumi
{
    internal class Utils
    {
        /// <summary>
        /// Clones the prefab without network registration, disables its CharacterModel and adds
        /// YuumiDisplayBehaviour.
        /// </summary>
        public static GameObject NewDisplayModel(GameObject model, string name)
        {
            GameObject newModel = PrefabAPI.InstantiateClone(model, name, false);
            newModel.GetComponentInChildren<CharacterModel>().enabled = false;
            newModel.AddComponent<YuumiDisplayBehaviour>();
            var renderers = newModel.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                // Renderer.material gives each renderer its own material instance, so the shader
                // swap leaves shared materials alone. The load blocks until Addressables finishes,
                // and clearing shaderKeywords drops keywords carried over from the old shader.
                renderers[i].material.shader = Addressable.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGStandard.shader").WaitForCompletion();
                renderers[i].material.shaderKeywords = null;
            }

            return newModel;
        }

        internal static Sprite CreateSprite(Texture2D tex)
        {
            // Covers the whole texture with a centered pivot at 128 pixels per unit; a 256 by 256
            // texture gives a 2 by 2 unit sprite.
            return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 128f);
        }

        /// <summary>
        /// Builds a skin description that toggles each listed renderer's object, making it active
        /// only when its name contains objectToEnable. The same string picks the icon:
        /// objectToEnable "Blue" loads "portraitBlue" from the bundle. No mesh swaps, base skins or
        /// unlockable are set.
        /// </summary>
        internal static LoadoutAPI.SkinDefInfo CreateNewSkinDefInfo(SkinnedMeshRenderer[] childList, GameObject rootObject, string skinName, string objectToEnable, RoR2.CharacterModel.RendererInfo[] rendererInfos)
        {
            LoadoutAPI.SkinDefInfo skinDefInfo = new LoadoutAPI.SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0]
            };
            List<SkinDef.GameObjectActivation> list = new List<SkinDef.GameObjectActivation>();
            foreach (SkinnedMeshRenderer child in childList)
            {
                SkinDef.GameObjectActivation item = new SkinDef.GameObjectActivation
                {
                    gameObject = child.gameObject,
                    shouldActivate = child.name.Contains(objectToEnable)
                };
                list.Add(item);
            }
            skinDefInfo.GameObjectActivations = list.ToArray();
            skinDefInfo.Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portrait" + objectToEnable);
            skinDefInfo.MeshReplacements = new SkinDef.MeshReplacement[0];
            skinDefInfo.Name = skinName;
            skinDefInfo.NameToken = skinName;
            skinDefInfo.RendererInfos = rendererInfos;
            skinDefInfo.RootObject = rootObject;
            skinDefInfo.UnlockableDef = null;
            return skinDefInfo;
        }

        /// <summary>
        /// Adds a component of the original's runtime type, then copies every public field value by
        /// reflection. Properties and non-public fields are not copied, and reference-typed fields
        /// end up pointing at the same objects as the original's.
        /// </summary>
        internal static T CopyComponent<T>(T original, GameObject destination) where T : Component
        {
            Type type = original.GetType();
            Component component = destination.AddComponent(type);
            foreach (FieldInfo fieldInfo in type.GetFields())
            {
                fieldInfo.SetValue(component, fieldInfo.GetValue(original));
            }
            return component as T;
        }

        public static Sprite CreateSpriteFromTexture(Texture2D texture)
        {
            // Unity's object truthiness check also treats a destroyed texture as missing; the
            // sprite uses Unity's default pixels per unit.
            if (texture)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                return sprite;
            }
            return null;
        }

        public static UnityEngine.GameObject FindInActiveObjectByName(string name)
        {
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets; the hideFlags
            // check skips hidden ones, and the first exact name match wins.
            Transform[] objs = UnityEngine.Resources.FindObjectsOfTypeAll<Transform>();
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].hideFlags == HideFlags.None)
                {
                    if (objs[i].name == name)
                    {
                        return objs[i].gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject CreateHitbox(string name, Transform parent, Vector3 scale)
        {
            GameObject newHitbox = new GameObject(name);
            newHitbox.transform.SetParent(parent);
            newHitbox.transform.localPosition = Vector3.zero;
            newHitbox.transform.localRotation = Quaternion.identity;
            newHitbox.transform.localScale = scale;
            // Each call adds another HitBoxGroup to the parent, holding only this box and named
            // after it.
            HitBoxGroup newHitboxGroup = parent.gameObject.AddComponent<HitBoxGroup>();

            HitBox newBox = newHitbox.AddComponent<HitBox>();
            newHitbox.layer = LayerIndex.projectile.intVal;
            newHitboxGroup.hitBoxes = new HitBox[] { newBox };
            newHitboxGroup.groupName = name;
            return newHitbox;
        }

        /// <summary>
        /// Prepares a prefab as a registered effect, adding each needed component when it is
        /// missing. The duration and vfxPriority apply only to components added here, while the
        /// EffectComponent settings below are always overwritten. effectIndex is reset to Invalid
        /// before ContentAddition.AddEffect registers the prefab.
        /// </summary>
        internal static void RegisterEffect(GameObject effect, float duration, string soundName = "", bool applyScale = false, bool parentToReferencedTransform = true, bool positionAtReferencedTransform = true)
        {
            EffectComponent effectComponent = effect.GetComponent<EffectComponent>();
            if (!effectComponent)
            {
                effectComponent = effect.AddComponent<EffectComponent>();
            }
            DestroyOnTimer destroyOnTimer = effect.GetComponent<DestroyOnTimer>();
            if (!destroyOnTimer)
            {
                destroyOnTimer = effect.AddComponent<DestroyOnTimer>();
                destroyOnTimer.duration = duration;
            }
            NetworkIdentity networkIdentity = effect.GetComponent<NetworkIdentity>();
            if (!networkIdentity)
            {
                networkIdentity = effect.AddComponent<NetworkIdentity>();
            }
            VFXAttributes vfxAttributes = effect.GetComponent<VFXAttributes>();
            if (!vfxAttributes)
            {
                vfxAttributes = effect.AddComponent<VFXAttributes>();
                vfxAttributes.vfxPriority = VFXAttributes.VFXPriority.Always;
            }
            effectComponent.applyScale = applyScale;
            effectComponent.effectIndex = EffectIndex.Invalid;
            effectComponent.parentToReferencedTransform = parentToReferencedTransform;
            effectComponent.positionAtReferencedTransform = positionAtReferencedTransform;
            effectComponent.soundName = soundName;
            R2API.ContentAddition.AddEffect(effect);
        }

        public static Material InstantiateMaterial(Texture tex)
        {
            // Clones the Commando body's first default renderer material so the copy keeps its
            // shader. It then sets the given texture with a white tint, and turns off emission and
            // the normal map.
            Material mat = UnityEngine.Object.Instantiate<Material>(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            if (mat)
            {
                mat.SetColor("_Color", Color.white);
                mat.SetTexture("_MainTex", tex);
                mat.SetColor("_EmColor", Color.black);
                mat.SetFloat("_EmPower", 0f);
                mat.SetTexture("_EmTex", null);
                mat.SetFloat("_NormalStrength", 1f);
                mat.SetTexture("_NormalTex", null);
                return mat;
            }
            return mat;
        }

        /// <summary>
        /// Same clone as the overload above, but every property comes from the caller.
        /// </summary>
        public static Material InstantiateMaterial(Color color, Texture tex, Color emColor, float emPower, Texture emTex, float normStr, Texture normTex)
        {
            Material mat = UnityEngine.Object.Instantiate<Material>(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            if (mat)
            {
                mat.SetColor("_Color", color);
                mat.SetTexture("_MainTex", tex);
                mat.SetColor("_EmColor", emColor);
                mat.SetFloat("_EmPower", emPower);
                mat.SetTexture("_EmTex", emTex);
                mat.SetFloat("_NormalStrength", normStr);
                mat.SetTexture("_NormalTex", normTex);
                return mat;
            }
            return mat;
        }

        public static Material FindMaterial(string name)
        {
            // Same scan as FindInActiveObjectByName, applied to materials.
            Material[] objs = UnityEngine.Resources.FindObjectsOfTypeAll<Material>();
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].hideFlags == HideFlags.None)
                {
                    if (objs[i].name == name)
                    {
                        return objs[i];
                    }
                }
            }
            return null;
        }
    }
}
