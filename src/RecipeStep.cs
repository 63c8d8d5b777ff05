using UnityEngine;

/// <summary>
/// Одна строка рецепта: какой ингредиент и сколько нужно добавить.
/// </summary>
[System.Serializable]
public class RecipeStep
{
    public IngredientItem ingredient;   // какой ингредиент
    /// <summary>
    /// Defaults to one; the value Unity serializes replaces this initializer on load.
    /// </summary>
    public int quantity = 1;            // сколько раз его нужно добавить
}
