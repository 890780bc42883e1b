/*
 * Maps a numeric theme id to a MudBlazor theme built from fixed palette values. The switch returns
 * a freshly built MudTheme for ids 1, 2, 3, 5, 6 and 7, and any other id falls through to a
 * MudTheme with library defaults. Each recognised case fills only PaletteLight, so that palette's
 * unset properties and every other part of the theme keep MudBlazor's defaults. No state is kept
 * between calls, so ObterTema can be called in any order from anywhere a theme is needed.
 */
using MudBlazor;

namespace Horizon.Blazor.Components.Layout;

/// <summary>
/// Has no fields or instances; the palettes exist only inside the switch, so adding a theme means
/// adding a case there.
/// </summary>
public static class AppThemes
{
	/// <summary>
	/// Builds a new MudTheme object on every call, even for a repeated id, so a caller that edits
	/// the returned theme changes only its own object and never the palette another call returns.
	/// Ids without a case, such as 4, 0 or any negative number, get the default theme rather than
	/// an exception.
	/// </summary>
	public static MudTheme ObterTema(int idTema)
    {
        switch (idTema)
        {
            // Id 1 sets primary, secondary, info, background, app bar, drawer, surface, primary
            // text and action colours, but no secondary text, drawer icon, line, success, warning
            // or error colours, so those stay at the library defaults.
            case 1:
                #pragma warning disable CS0618 // Tipo ou membro obsoleto
                return new MudTheme()
                {
                    PaletteLight = new PaletteLight()
                    {
                        Primary = "#421d7d",
                        Secondary = "#904efa",
                        Info = "#421d7d",

                        Background = "#F0FFFF",
                        AppbarBackground = "#421d7d",

                        TextPrimary = "#000000",

                        DrawerBackground = "#F0FFFF",
                        DrawerText = "#000000",
                        Surface = "#ffffff",
                        ActionDefault = "#000000",
                    }
                };
                #pragma warning restore CS0618 // Tipo ou membro obsoleto
            
            // Id 2 is the fullest palette here, also setting secondary text, drawer icon, a line
            // colour at 0.2 alpha, and success, warning and error; background and surface share
            // one value, so cards sit on the page colour.
            case 2:
                #pragma warning disable CS0618 // Tipo ou membro obsoleto
                return new MudTheme()
                {
                    PaletteLight = new PaletteLight()
                    {
                        // Azul Blue
                        Primary = "#002366", 
                        Secondary = "#1A5264",
                        Info = "#002366",
                        
                        // Ciano claro no fundo (Tema Claro)
                        Background = "#EDFFFA",
                        
                        // Fundo do Topo e Inputs Preenchidos
                        AppbarBackground = "#071A26",
                        TextPrimary = "#0A2540",
                        TextSecondary  = "#0A2540",

                        // Menu Lateral (O mesmo para os menus (Principal/Configuracoes))
                        DrawerBackground = "#5a5a5a",
                        DrawerText = "#F0FFFF",
                        DrawerIcon = "#F0FFFF",
                        
                        // Outras cores do sistema
                        Surface = "#EDFFFA",
                        ActionDefault = "#F0FFFF",
                        LinesDefault = "rgba(240, 255, 255, 0.2)",
                        
                        // Cores
                        Success = "#002366",
                        // Cores
                        Warning = "#009DC4",
                        // Cores
                        Error = "#40E0D0",
                    }
                };
                #pragma warning restore CS0618 // Tipo ou membro obsoleto
            
            //Desenvolvedor
            case 3:
                #pragma warning disable CS0618 // Tipo ou membro obsoleto
                // Id 3 gives background, app bar and drawer one shared value, with primary text
                // and a 0.7-alpha secondary text drawn over it.
                return new MudTheme()
                {
                    PaletteLight = new PaletteLight()
                    {
                        Primary = "#76c13c",
                        Secondary = "#80f353",

                        Background = "#0B0B1E",
                        AppbarBackground = "#0B0B1E",
                        
                        Info = "#76c13c",

                        TextPrimary = "#F0FFFF",
                        TextSecondary = "rgba(240, 255, 255, 0.7)",

                        DrawerBackground = "#0B0B1E",
                        DrawerText = "#F0FFFF",
                        DrawerIcon = "#F0FFFF",
                        
                        Surface = "#282b30",
                        ActionDefault = "#F0FFFF",
                        LinesDefault = "rgba(240, 255, 255, 0.2)",

                        Success = "#FF5F1F",
                        Warning = "#FF3131",
                        
                        Error = "#4D4DFF",
                    }
                };
                #pragma warning restore CS0618 // Tipo ou membro obsoleto
            
            // Id 5 repeats id 3's palette except for primary, secondary and info; there is no case
            // 4, so id 4 ends at the default theme below.
            case 5:
                #pragma warning disable CS0618 // Tipo ou membro obsoleto
                return new MudTheme()
                {
                    PaletteLight = new PaletteLight()
                    {
                        Primary = "#9B5DE5",
                        Secondary = "#00F5D4",
                        
                        Background = "#0B0B1E",
                        AppbarBackground = "#0B0B1E",
                        
                        Info = "#FF007F",

                        TextPrimary = "#F0FFFF",
                        TextSecondary = "rgba(240, 255, 255, 0.7)",

                        DrawerBackground = "#0B0B1E",
                        DrawerText = "#F0FFFF",
                        DrawerIcon = "#F0FFFF",
                        
                        Surface = "#282b30",
                        ActionDefault = "#F0FFFF",
                        LinesDefault = "rgba(240, 255, 255, 0.2)",

                        Success = "#FF5F1F",
                        Warning = "#FF3131",
                        
                        Error = "#4D4DFF",
                    }
                };
                #pragma warning restore CS0618 // Tipo ou membro obsoleto
            
            // Id 6 gives app bar and background one value, and drawer background and surface
            // another; success and warning reuse primary and secondary, and the drawer icon reuses
            // primary.
            case 6:
                #pragma warning disable CS0618 // Tipo ou membro obsoleto
                return new MudTheme()
                {
                    PaletteLight = new PaletteLight()
                    {
                        Primary = "#FF009A",
                        Secondary = "#ee38d4",
                        
                        Background = "#F0FFFF",
                        AppbarBackground = "#F0FFFF",
                        
                        Info = "#FF009A",

                        TextPrimary = "#0B0B1E",
                        TextSecondary = "#0B0B1E",

                        // Lado esquerdo
                        DrawerBackground = "#D7D3CA",
                        DrawerText = "#0B0B1E",
                        DrawerIcon = "#FF009A",
                        
                        // Card
                        Surface = "#D7D3CA",
                        ActionDefault = "#F0FFFF",
                        LinesDefault = "rgba(240, 255, 255, 0.2)",

                        //Menus
                        Success = "#FF009A",
                        Warning = "#ee38d4",
                        Error = "#FF69B4",
                    }
                };
                #pragma warning restore CS0618 // Tipo ou membro obsoleto
            
            // Id 7 sets success, warning and error to the primary value, so status colours cannot
            // be told apart; background, info and drawer background also share one value.
            case 7:
                #pragma warning disable CS0618 // Tipo ou membro obsoleto
                return new MudTheme()
                {
                    PaletteLight = new PaletteLight()
                    {
                        Primary = "#0D0D0F",
                        Secondary = "#2A2A2E",
                        
                        //Fundo
                        Background = "#6B6A70",
                        AppbarBackground = "#0D0D0F",
                        
                        Info = "#6B6A70",

                        TextPrimary = "#D7D3CA",
                        TextSecondary = "rgba(240, 255, 255, 0.7)",

                        DrawerBackground = "#6B6A70",
                        DrawerText = "#F0FFFF",
                        DrawerIcon = "#F0FFFF",
                        
                        //Card 
                        Surface = "#282b30",
                        ActionDefault = "#F0FFFF",
                        LinesDefault = "rgba(240, 255, 255, 0.2)",

                        Success = "#0D0D0F",
                        Warning = "#0D0D0F",
                        Error = "#0D0D0F",
                    }
                };
                #pragma warning restore CS0618 // Tipo ou membro obsoleto
            
        }

        // Reached only when no case matched, because every case returns; the empty MudTheme keeps
        // all of MudBlazor's default palettes.
        return new MudTheme();
    }

}
