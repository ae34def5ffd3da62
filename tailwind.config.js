/** @type {import('tailwindcss').Config} */
module.exports = {
  content: ["./src/**/*.razor", "./src/**/*.cs"],
  plugins: [require("daisyui")],
};
