/*
 * Holds a recipe as an ordered list of steps. Clone builds a new recipe whose step objects are
 * fresh, each carrying the original's ingredient and quantity.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Recipe
{
    public Recipe Clone()
    {
        Recipe r = new Recipe();
        foreach (RecipeStep step in recipeSteps)
        {
            RecipeStep s = new RecipeStep();
            s.ingredient = step.ingredient;
            s.quantity = step.quantity;
            r.recipeSteps.Add(s);
        }
        return r;
    }

    public List<RecipeStep> recipeSteps = new List<RecipeStep>();
}
