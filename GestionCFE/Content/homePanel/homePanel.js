// Theme placeholders: ContentController puts the theme colours in their place.
var homePanelColores = ["#1BCE95", "#0f86aa", "#BD00CC", "#004B22", "#865C00", "#038C31", "#0000CC", "#F5359A", "#f5359a", "#74117f"];
