/*
 * Turns animation events sent to the FacialAnimationManager receiver into material parameter
 * values on this object's materials. Each argument is a material name and a URL-encoded JSON
 * string, separated by a pipe. Animate parses the JSON's animvalues object and passes each
 * property to ApplyMaterialParameter. That method finds the material under a child named Materials
 * and sets a scalar or vector value based on how many numbers were given. Problems are reported
 * through CError rather than thrown.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Game
{
    [Component("Minifig/Animation/FacialAniamtionManagerComponent")]
    public class FacialAnimationManagerComponent : AnimationEventListenerComponent
    {
        public FacialAnimationManagerComponent()
        {
            AnimationReceiver = "FacialAnimationManager";
        }

        [AnimationEventHandler]
        void Animate(List<string> args)
        {
            if (args != null)
            {
                // Arguments that do not split into exactly two pipe-separated parts are dropped
                // silently; for example "Face|<encoded json>" yields ("Face", decoded JSON), while
                // "Face" or "a|b|c" is skipped.
                IEnumerable<(string MaterialName, string JsonStr)> Params = args
                    .Select(arg => (arg, arg.Split('|')))
                    .Where(a => a.Item2.Length == 2)
                    .Select(a => (a.Item2[0], WebUtility.UrlDecode(a.Item2[1])));

                foreach (var param in Params)
                {
                    JObject materialValues = null;

                    try
                    {
                        materialValues = JObject.Parse(param.JsonStr)["animvalues"] as JObject;
                    }
                    catch (JsonReaderException)
                    {
                        CError("Invalid facial animations json:\n" + param.JsonStr);
                        // Malformed JSON stops processing of this argument and of all remaining
                        // arguments, not just the current one.
                        return;
                    }

                    if (materialValues != null)
                    {
                        foreach (var matParam in materialValues.Properties())
                        {
                            List<float> Value = null;

                            try
                            {
                                Value = matParam.Value.ToObject<List<float>>();
                            }
                            catch (JsonSerializationException)
                            {
                                CError("Cannot serialize json parameters '" + matParam.Value + "' in facial animations json");
                            }

                            // If conversion failed, Value stays null, so ApplyMaterialParameter
                            // reports a second error and sets nothing.
                            ApplyMaterialParameter(param.MaterialName, matParam.Name, Value);
                        }
                    }
                    else
                    {
                        CError("Cannot find animvalues in facial animation json");
                    }
                }
            }
        }

        void ApplyMaterialParameter(string materialName, string paramName, List<float> value)
        {
            Material material = GetMaterialByName(materialName);
            IMaterialParameter parameter = material?.GetParameter(paramName);

            if (parameter != null && parameter.IsValid && value != null)
            {
                // The number count picks the type: 1 gives a float, 2 a Vector2, 3 a Vector3 and 4
                // a Vector4; for example [0.5, 1] becomes Vector2(0.5, 1).
                switch (value.Count)
                {
                    case 1:
                        parameter.SetValue(value[0]);
                        break;
                    case 2:
                        parameter.SetValue(new Vector2(value[0], value[1]));
                        break;
                    case 3:
                        parameter.SetValue(new Vector3(value[0], value[1], value[2]));
                        break;
                    case 4:
                        parameter.SetValue(new Vector4(value[0], value[1], value[2], value[3]));
                        break;
                    default:
                        CError($"Improper amount of values for material parameter ({value.Count})");
                        break;
                }
            }
            else
            {
                CError($"Failed to apply value to parameter '{paramName}' on material '{materialName}'");
            }
        }

        Material GetMaterialByName(string matName)
        {
            // The material is taken from a component on the direct child named Materials; the
            // result is null if either is missing.
            return (GameObject.GetChildByName("Materials", false)?.FindComponent(matName) as MaterialComponent)?.Material;
        }
    }
}
