/*
 * Collects validation notices for one object, plus the nested validation results of its fields
 * keyed by field id. A single result is stored once per key, while multi-results accumulate in a
 * list under their key. GetFlattenedResults and IsValid walk the children through reflection,
 * reading their Validation and IsValid properties, so notices and validity from nested objects
 * roll up into the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CalvaTra.API.Lib.ActionResults;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

public class ValidationResultList : List<ValidationNotice>
{
    private readonly Dictionary<string, object?> children = new();

    public void AddChild<TData, TResult>(string fieldId, ValidateResult<TData, TResult> result) 
        where TData : class
        where TResult : IGetResult<TData>
    {
        // Multi-results are appended to a per-field list, so every stored list holds at least one
        // item, which the reads of valueList[0] below depend on.
        if (result is IValidateMultiResult)
        {
            if (!children.ContainsKey(fieldId))
            {
                // Initialize to an empty list
                children.Add(fieldId, new List<ValidateResult<TData, TResult>>());
            }
            
            (children[fieldId] as List<ValidateResult<TData,TResult>>)!.Add(result);
            return;
        }
        // A single result may be stored only once per field; a second add, or a single add after a
        // multi add, throws.
        if (children.ContainsKey(fieldId))
        {
            throw new ArgumentException($"'{fieldId}' has already been added.");
        }
            
        children.Add(fieldId, result);
    }

    public bool HasChild(string fieldId)
    {
        return children.ContainsKey(fieldId);
    }

    public TValidationResult? GetChild<TValidationResult>(string fieldId) where TValidationResult : class
    {
        if (!children.ContainsKey(fieldId)) { return default; }

        object value = children[fieldId]!;
        // For a list entry, only its first result is returned, and only when the list's element
        // type matches TValidationResult.
        return value is List<TValidationResult> list ? list.First() : value as TValidationResult;
    }
    
    public List<ValidateResult<TData, TResult>>? GetChildren<TData, TResult>() where TResult : IGetResult<TData>
    {
        // Looks up the key by the simple type name of TData, so it finds only children added under
        // that name; a missing key makes the indexer throw KeyNotFoundException.
        string key = typeof(TData).Name;
        return children[key] as List<ValidateResult<TData, TResult>>;
    }

    public List<ValidationNotice> GetFlattenedResults()
    {
        List<ValidationNotice> result = new List<ValidationNotice>();
        result.AddRange(this);

        result.AddRange(children.SelectMany(child =>
        {
            var (key, value) = child;
            if (value is IList valueList)
            {
                PropertyInfo validationProperty =
                    valueList[0]!.GetType().GetProperty("Validation")!;
                List<ValidationNotice> errors = new List<ValidationNotice>();

                for (int i = 0; i <valueList.Count; i++)
                {
                    ValidationResultList validationResult = (validationProperty.GetValue(valueList[i]) as ValidationResultList)!;
                    // Field ids are prefixed with the key and the item index, e.g. key "Lines",
                    // item 2 and inner "Amount" give "Lines.2.Amount".
                    errors.AddRange(validationResult.GetFlattenedResults().Select(error => error with
                    {
                        FieldId = $"{key}.{i}.{error.FieldId}"
                    }));
                }
                return errors;
            }
            // A single child gets only the key prefix, e.g. "Address.Street"; lists nested inside
            // it are prefixed recursively.
            return (value!.GetType().GetProperty("Validation")!.GetValue(value) as ValidationResultList)!
                .GetFlattenedResults().Select(error => error with
                {
                    FieldId = key + "." + error.FieldId
                });
        }));
        return result;
    }

    public bool IsValid {
        get
        {
            // Any own notice at level Error or above makes the list invalid before any children
            // are checked.
            if (this.Any(v => v.Level >= CalvaTra.API.Validation.ErrorLevel.Error))
            {
                return false;
            }

            return !children.Any(v =>
            {
                if (v.Value is IList valueList)
                {
                    PropertyInfo validationProperty =
                        valueList[0]!.GetType().GetProperty(nameof(ValidationResultList.IsValid))!;
                    foreach (object? item in valueList)
                    {
                        if (!(bool) validationProperty.GetValue(item)!)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                return !(bool)v.Value?.GetType()!.GetProperty(nameof(ValidationResultList.IsValid))!.GetValue(v.Value)!;
            });
        }
    }
}
